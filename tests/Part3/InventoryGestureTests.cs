using System.Collections.Generic;
using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A gesture from the inventory: its avatar-effect asset is spawned at the player and remembered as the last gesture; while another effect plays, it is refused.
[Collection("PlayMode")]
public class InventoryGestureTests
{
	[Fact]
	public void GestureSpawnsItsEffectUnlessAnotherEffectPlays()
	{
		PlayMode.Reset();
		PlayMode.Pace = false;
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var logs = new List<string>();
		Application.LogCallback log = (text, stack, type) => logs.Add(text);
		Application.logMessageReceived += log;
		new GameObject("PlayerChar").AddComponent<AvatarComponentBaseInternal>().enabled = false;
		var wave = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryGesture", PlayerGameItemID = 909, ItemID = 94, Name = "Wave", Path = "items/94/wave.bundle" });
		var bow = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryGesture", PlayerGameItemID = 910, ItemID = 95, Name = "Bow", Path = "items/95/bow.bundle" });
		PlayMode.Run(700);
		AvatarEffectBaseInternal.CurrentOwnedEffect = new GameObject("Dance");
		bow.Use();
		AvatarEffectBaseInternal.CurrentOwnedEffect = null;
		wave.Use();
		Application.logMessageReceived -= log;
		Assert.True(bow.Usable);
		Assert.False(wave.Usable);
		Assert.Equal(94, InventoryGesture.LastPlayedGesture);
		Assert.Contains(logs, l => l.StartsWith("Got request to instantiate a networked object") && l.EndsWith("/assets/items/94/wave.bundle"));
		Assert.DoesNotContain(logs, l => l.EndsWith("bow.bundle"));
	}
}
