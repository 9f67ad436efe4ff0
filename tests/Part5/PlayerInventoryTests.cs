/*
 * Checks the session inventory three ways: a refresh against the logged-in host, a refresh against
 * a second WorldServer process started with a temporary data file, and store item lookups. Replies
 * arrive over later frames. Each call therefore gets a callback that sets a flag, and the test
 * runs PlayMode until the flag is set.
 */
using System.Linq;
using System.Xml;
using App;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class PlayerInventoryTests
{
	[Fact]
	public void RefreshFillsTheInventoryFromTheServer()
	{
		Host.Login();
		bool refreshed = false;
		Session.Inventory.Refresh(() => refreshed = true);
		PlayMode.RunUntil(() => refreshed, 300);
		Assert.Contains("Chest Key", Session.Inventory.Select(i => i.Name));
	}

	[Fact]
	public void ServerStartedWithAnotherDataFileGivesThatFilesInventories()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		string data = System.IO.Path.GetTempFileName();
		// The data file holds one user with PlayerID 1001 and an inventory owned by 1001
		// containing a single Kite, so the expected list is exactly that item.
		System.IO.File.WriteAllText(data, "<WorldData><Grid Name='Other' /><Users><User Name='tester' Password='secret' PlayerID='1001' /></Users><Regions />" +
			"<Inventory Owner='1001'><Item PlayerGameItemID='1' ItemID='9' Name='Kite' Category='Toys' Skeleton='0' /></Inventory></WorldData>");
		int port = Host.FreePort();
		var server = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet",
			$"\"{System.AppContext.BaseDirectory}WorldServer.dll\" --port {port} --data \"{data}\"") { RedirectStandardOutput = true });
		try
		{
			server.StandardOutput.ReadLine();   // listening
			// The base URL is switched only after the server's first output line has been read, so
			// no request goes out before it listens.
			AppBootstrap.BaseUrl = "http://127.0.0.1:" + port + "/worldapi";
			bool done = false;
			// Both the success and the error callback end the wait; a failed login then shows up
			// as the inventory assertion failing.
			Session.LoginLastVisited(() => done = true, e => done = true, "tester", "secret", "lastvisited");
			PlayMode.RunUntil(() => done, 300);
			done = false;
			Session.Inventory.Refresh(() => done = true);
			PlayMode.RunUntil(() => done, 300);
			Assert.Equal(new[] { "Kite" }, Session.Inventory.Select(i => i.Name));
		}
		finally { server.Kill(); System.IO.File.Delete(data); }
	}

	[Fact]
	public void StoreItemDetailsAreAskedOnceThenCachedAndAnUnknownItemIsNull()
	{
		Host.Login();
		int calls = 0;
		GameItem<XmlNode, XmlNode> found = null;
		Session.Inventory.RequestStoreItemDetails(44, i => { calls++; found = i; });
		PlayMode.RunUntil(() => found != null, 300);
		// The count reaches 2 here without another wait, which shows that the second request was
		// answered from the cached details.
		Session.Inventory.RequestStoreItemDetails(44, i => calls++);
		Assert.Equal(2, calls);
		Assert.Equal("Green Hat", found.Name);
		bool answered = false;
		PlayerInventoryItem unknown = null;
		// The answered flag separates a null reply for an unknown id from no reply at all.
		PlayerInventory.GetItemInfo(9999, i => { answered = true; unknown = i; });
		PlayMode.RunUntil(() => answered, 300);
		Assert.Null(unknown);
	}
}
