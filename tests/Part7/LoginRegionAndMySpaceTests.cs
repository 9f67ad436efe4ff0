using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class LoginRegionAndMySpaceTests
{
	// The login page's region preview, on the production server, shows the grid's default region (region 0 asks for it);
	// its image is art the stand-in lacks. (Nothing in the tree sets Session.ProductionServer: the build would.)
	[Fact]
	public void LoginPageShowsTheDefaultRegionsName()
	{
		Host.Connect();
		// The production flag makes the preview ask for region 0. It is cleared again before the
		// assert.
		Session.ProductionServer = true;
		var go = new GameObject("RegionInfo");
		// Inactive until the fields are set, so the component's OnEnable sees them.
		go.SetActive(false);
		var info = go.AddComponent<LoginRegionInfo>();
		info.Preview = new GameObject("Preview").AddComponent<RawImage>();
		info.NameText = new GameObject("Name").AddComponent<Text>();
		go.SetActive(true);
		// A non-empty name means the answer has arrived.
		PlayMode.RunUntil(() => info.NameText.text != "", 300);
		Session.ProductionServer = false;
		Assert.Equal("Welcome Plaza", info.NameText.text);
	}

	// Go to my space: a user without a room gets "room_<id>" made and loaded; with a room, that room is loaded.
	[Fact]
	public void MySpaceIsMadeOnceThenLoaded()
	{
		Host.Connect();
		UIBlank.Build<LoadingWinBaseInternal>();
		bool done = false;
		// A user with no room; both outcomes end the wait.
		Session.LoginLastVisited(() => done = true, e => done = true, "roomless7", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 300);
		WorldManager.Deserialise(21, 0, true);   // the landing region, as the start loads it
		PlayMode.RunUntil(() => !WorldManager.IsBusy(), 600);
		RoomActions.HandleUserRoom(new UserRoom { HasRoom = false });
		// A new room gets an ID above 21, the landing region, and must finish loading.
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID > 21 && !WorldManager.IsBusy(), 600);
		Region mine = WorldManager.GetCurrent();
		// The name is "room_" followed by this user's ID.
		Assert.Equal("room_1701", mine.Name);
		RoomActions.HandleUserRoom(new UserRoom { HasRoom = true, BackgroundID = 22 });
		// With a room, its BackgroundID picks the region to load: 22.
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 22, 600);
		Assert.Equal("Garden", WorldManager.GetCurrent().Name);
	}
}
