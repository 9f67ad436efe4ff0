using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The customisation window, opened from an inventory item as the customise-clothing NPC does: the pickers take the
// item's colours (two here), the player stops while it is open; the item's model can't be read here (the stand-in's
// bundles hold no assets), so the load fails: the window closes, the player moves again and the reason is shown.
[Collection("PlayMode")]
public class CustomisationWinTests
{
	[Fact]
	public void OpensWithTheItemsColoursAndALoadErrorClosesIt()
	{
		UIHost.LogIn();
		UIBlank.Window<CustomisationWinBaseInternal>("CustomizationWinPrefab");
		UIBlank.Build<InfoWinBaseInternal>();
		var player = new GameObject("PlayerChar");
		var avatar = new GameObject("Player Avatar").AddComponent<AvatarComponentBaseInternal>();
		avatar.AvatarID = 1001;
		avatar.transform.SetParent(player.transform);
		// The window stops and restarts the player through this controller.
		avatar.Controller = player.AddComponent<AvatarControllerBaseInternal>();
		WorldManager.RegisterPlayer(player);
		var shirt = (InventoryClothing)ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryClothing", PlayerGameItemID = 501, ItemID = 42, Name = "Red Shirt", Path = "items/42/item.bundle", Skeleton = 1 });
		// Two colours, so the second picker, ColB, defaults to blue.
		shirt.Appearance = new ClothesCustomisationData { Colors = new[] { Color.red, Color.blue } };

		shirt.CustomizeClothing();
		CustomisationWinBaseInternal win = UIManager.CustomizationWin;
		Assert.True(win.gameObject.activeSelf);
		Assert.Equal(Color.blue, win.ColB.DefaultColor);
		Assert.False(avatar.Controller.CanMove);
		PlayMode.Pace = false;
		// The failing load can take up to 6000 frames before the window closes.
		PlayMode.RunUntil(() => !win.gameObject.activeSelf, 6000);
		Assert.True(avatar.Controller.CanMove);
		Assert.False(LoadingWinBaseInternal.Instance.LoadingWinObj.activeSelf);
		// The reason shown only has to be non-empty.
		Assert.True(Object.FindObjectOfType<InfoWinBaseInternal>().ContentText.text.Length > 0);
	}
}
