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
	public void StoreItemDetailsAreAskedOnceThenCachedAndAnUnknownItemIsNull()
	{
		Host.Login();
		int calls = 0;
		GameItem<XmlNode, XmlNode> found = null;
		Session.Inventory.RequestStoreItemDetails(44, i => { calls++; found = i; });
		PlayMode.RunUntil(() => found != null, 300);
		Session.Inventory.RequestStoreItemDetails(44, i => calls++);
		Assert.Equal(2, calls);
		Assert.Equal("Green Hat", found.Name);
		bool answered = false;
		PlayerInventoryItem unknown = null;
		PlayerInventory.GetItemInfo(9999, i => { answered = true; unknown = i; });
		PlayMode.RunUntil(() => answered, 300);
		Assert.Null(unknown);
	}
}
