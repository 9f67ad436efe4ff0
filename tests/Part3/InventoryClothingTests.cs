using System.Collections.Generic;
using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// An inventory clothing item used from the inventory's pop menu: the outfit is saved to the server and the avatar reloaded in it.
[Collection("PlayMode")]
public class InventoryClothingTests
{
	[Fact]
	public void WearSavesTheOutfitOnTheServerAndLoadsTheAvatarInIt()
	{
		Host.Login();
		var notices = new List<string>();
		// The "Saving Avatar - Outfit changed" notice is how the test sees the server save.
		Application.LogCallback log = (text, stack, type) => notices.Add(text);
		Application.logMessageReceived += log;
		try
		{
			var player = new GameObject("PlayerChar");
			var avatar = player.AddComponent<AvatarComponentBaseInternal>();
			avatar.AvatarID = 1001;
			avatar.Controller = player.AddComponent<AvatarControllerBaseInternal>();
			// The appearance details must be loaded before the outfit can change.
			PlayMode.RunUntil(() => avatar.Appearance?.Details != null, 300);
			avatar.Appearance.Loaded = true; // the body template is not among the stand-in's resources: the load stops before this
			var item = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryClothing", PlayerGameItemID = 504, ItemID = 44, Name = "Green Hat", Skeleton = 1 });
			Assert.IsType<InventoryClothing>(item);
			item.Use();
			PlayMode.RunUntil(() => notices.Exists(n => n.Contains("Outfit changed")), 300);
			Assert.Contains(notices, n => n.Contains("Saving Avatar - Outfit changed"));
			// The outfit now lists the worn item by its ItemID.
			Assert.Contains(avatar.Appearance.Details.Clothing, c => c.ItemID == 44);
		}
		finally
		{
			// The handler is removed so later tests' logs are not collected here.
			Application.logMessageReceived -= log;
		}
	}
}
