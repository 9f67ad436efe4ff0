/*
 * Uses one vehicle item with an asset Path and one without. The buggy prefab is seeded into the
 * asset loader's private cache under its URL, and the test checks where the spawned copy lands.
 */
using System.Collections.Generic;
using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A vehicle from the inventory ("Drive"): its asset is spawned for everyone 10 m ahead of the player, then the item cools down; one without an asset path is refused.
[Collection("PlayMode")]
public class InventoryVehicleTests
{
	[Fact]
	public void DriveSpawnsTheVehicleAheadOfThePlayerThenCoolsDown()
	{
		PlayMode.Reset();
		PlayMode.Pace = false;
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var player = new GameObject("PlayerChar");
		var avatar = player.AddComponent<AvatarComponentBaseInternal>();
		avatar.enabled = false;
		avatar.AvatarID = Session.AvatarID = 1001;
		WorldManager.RegisterPlayer(player);
		player.transform.position = new Vector3(3, 0, 5);
		// A yaw of 90 turns forward to +x, so 10 m ahead of (3, 0, 5) is (13, 0, 5); the assertion
		// below also expects a height of 2.
		player.transform.rotation = Quaternion.Euler(0, 90, 0);
		var car = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryVehicle", PlayerGameItemID = 907, ItemID = 92, Name = "Buggy", Path = "items/92/buggy.bundle" });
		var bare = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryVehicle", PlayerGameItemID = 908, ItemID = 93, Name = "Kart" });
		var bundle = new GameObject("Bundle"); // the buggy's downloaded bundle holds its prefab
		bundle.SetActive(false);
		var prefab = new GameObject("Buggy");
		prefab.transform.parent = bundle.transform;
		prefab.AddComponent<NetworkedObject>();
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.GetUrl("items/92/buggy.bundle")] = prefab;
		PlayMode.Run(700);
		Assert.Equal("Drive", car.DisplayUseKeywordAs);
		// The Kart has no Path, so its use is refused and it stays usable instead of cooling down.
		bare.Use();
		Assert.True(bare.Usable);
		car.Use();
		Assert.False(car.Usable);
		PlayMode.Run(2);
		// Unity names an instantiated copy after its prefab, with "(Clone)" appended.
		var spawned = GameObject.Find("Buggy(Clone)");
		Assert.Equal(new Vector3(13, 2, 5), spawned.transform.position);
	}
}
