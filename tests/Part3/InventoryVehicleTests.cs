using System.Collections.Generic;
using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A vehicle from the inventory ("Drive"): its asset is spawned for everyone through the networked-object manager, then the item cools down; one without an asset path is refused.
[Collection("PlayMode")]
public class InventoryVehicleTests
{
	[Fact]
	public void DriveSpawnsTheVehicleAssetThenCoolsDown()
	{
		PlayMode.Reset();
		PlayMode.Pace = false;
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var logs = new List<string>();
		Application.LogCallback log = (text, stack, type) => logs.Add(text);
		Application.logMessageReceived += log;
		new GameObject("PlayerChar").AddComponent<AvatarComponentBaseInternal>().enabled = false;
		var car = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryVehicle", PlayerGameItemID = 907, ItemID = 92, Name = "Buggy", Path = "items/92/buggy.bundle" });
		var bare = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryVehicle", PlayerGameItemID = 908, ItemID = 93, Name = "Kart" });
		PlayMode.Run(700);
		Assert.Equal("Drive", car.DisplayUseKeywordAs);
		bare.Use();
		Assert.True(bare.Usable);
		car.Use();
		Application.logMessageReceived -= log;
		Assert.False(car.Usable);
		Assert.Contains(logs, l => l.StartsWith("Got request to instantiate a networked object") && l.EndsWith("/assets/items/92/buggy.bundle"));
	}
}
