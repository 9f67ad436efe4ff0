/*
 * Checks the inventory gesture item in two play-mode tests: using it from the inventory, and
 * previewing it on a vendor mannequin. Both tests seed the asset loader's private object cache
 * under the URL AppBootstrap.GetUrl builds from the item's Path, so the effect is there without a
 * download. The first test uses one gesture while a fake effect is current, clears it, then uses
 * the other. It then reads the logs and the static gesture state. The second test places the
 * cached effect under a mannequin.
 */
using System.Collections.Generic;
using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A gesture from the inventory: its avatar-effect asset is spawned for everyone and plays on the player, and it is remembered as the last gesture; while another effect plays, it is refused.
[Collection("PlayMode")]
public class InventoryGestureTests
{
	[Fact]
	public void GestureSpawnsItsEffectOnThePlayerUnlessAnotherEffectPlays()
	{
		PlayMode.Reset();
		PlayMode.Pace = false;
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var logs = new List<string>();
		Application.LogCallback log = (text, stack, type) => logs.Add(text);
		Application.logMessageReceived += log;
		var player = new GameObject("PlayerChar");
		var avatar = player.AddComponent<AvatarComponentBaseInternal>();
		// Disabled so Unity sends it no Update calls; the test needs only its ID and its
		// registration as the player.
		avatar.enabled = false;
		avatar.AvatarID = Session.AvatarID = 1001;
		WorldManager.RegisterPlayer(player);
		var wave = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryGesture", PlayerGameItemID = 909, ItemID = 94, Name = "Wave", Path = "items/94/wave.bundle" });
		var bow = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryGesture", PlayerGameItemID = 910, ItemID = 95, Name = "Bow", Path = "items/95/bow.bundle" });
		var bundle = new GameObject("Bundle"); // the wave's downloaded bundle holds its effect prefab
		// The bundle root is inactive, so the effect prefab under it is not active in the scene.
		bundle.SetActive(false);
		var effect = new GameObject("Wave effect");
		effect.transform.parent = bundle.transform;
		effect.AddComponent<NetworkedObject>();
		effect.AddComponent<AvatarEffectBaseInternal>();
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.GetUrl("items/94/wave.bundle")] = effect;
		PlayMode.Run(700);

		// A non-null current effect stands for another effect playing, so the bow's use is
		// refused; clearing it lets the wave go ahead.
		AvatarEffectBaseInternal.CurrentOwnedEffect = new GameObject("Dance");
		bow.Use();
		AvatarEffectBaseInternal.CurrentOwnedEffect = null;
		wave.Use();
		PlayMode.Run(2);
		Application.logMessageReceived -= log;
		// The name is read before the static is cleared, so later tests start with no current
		// effect. StartsWith allows for the "(Clone)" suffix that Unity adds to instantiated
		// copies.
		string playing = AvatarEffectBaseInternal.CurrentOwnedEffect.name;
		AvatarEffectBaseInternal.CurrentOwnedEffect = null;
		Assert.StartsWith("Wave effect", playing);
		Assert.Contains("Participating in animation", logs);
		Assert.True(bow.Usable);
		Assert.False(wave.Usable);
		Assert.Equal(94, InventoryGesture.LastPlayedGesture);
		// No log ends with the bow's bundle path, so the refused use never asked for its asset.
		Assert.DoesNotContain(logs, l => l.EndsWith("bow.bundle"));
	}

	// An animation vendor previews a gesture on its mannequin: the gesture's downloaded effect is placed on the mannequin.
	[Fact]
	public void PreviewPutsTheGesturesEffectOnTheMannequin()
	{
		PlayMode.Reset();
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var cheer = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryGesture", PlayerGameItemID = 911, ItemID = 96, Name = "Cheer", Path = "items/96/cheer.bundle" });
		var effect = new GameObject("Cheer effect");
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.GetUrl("items/96/cheer.bundle")] = effect;
		var mannequin = new GameObject("Mannequin");
		mannequin.transform.position = new Vector3(4, 0, 2);
		Assert.True(cheer.CanPreview);
		cheer.GeneratePreview(mannequin);
		PlayMode.Run(3);
		Assert.Equal(1, mannequin.transform.childCount);
		Assert.Equal(new Vector3(4, 0, 2), mannequin.transform.GetChild(0).position);
	}
}
