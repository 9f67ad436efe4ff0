/*
 * Logs in and fetches the shop's game items. It registers a player avatar and waits for its
 * appearance details, then creates a main camera with a highlight effect. The detail window gets a
 * preview control and a pattern row template, and a shop row for "Detail Scarf" opens it through
 * its detail button. The test then picks the third pattern, buys by gold through the confirm
 * window, and checks the name and price texts, the gold balance and the inventory.
 */
using System.Collections.Generic;
using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The shop item detail window as the shop opens it: UIManager.ShopItemDetailWin.Show(item), its pattern rows and its buy buttons.
[Collection("PlayMode")]
public class ShopDetailTests
{
	[Fact]
	public void ShowsPatternsAndBuysByGoldInTheChosenPattern()
	{
		UIHost.LogIn();
		List<GameItem<XmlNode, XmlNode>> items = null;
		AppBootstrap.RequestGameItems<XmlNode, XmlNode>(0, r => items = r.GameItems, 0, 1);
		PlayMode.RunUntil(() => items != null, 600);
		var player = new GameObject("PlayerChar");   // the world's part: the player's avatar and the main camera
		var avatar = player.AddComponent<AvatarComponentBaseInternal>();
		avatar.AvatarID = Session.AvatarID;
		avatar.Controller = player.AddComponent<AvatarControllerBaseInternal>();
		WorldManager.RegisterPlayer(player);
		PlayMode.RunUntil(() => avatar.Appearance?.Details != null, 300);
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		CameraManager.MainCamera.gameObject.AddComponent<HighlightImageEffectBaseInternal>();
		var win = UIManager.ShopWin.ShopItemDetailWin;
		win.PreviewControl = UIHost.Make(typeof(PreviewControlBaseInternal)).GetComponent<PreviewControlBaseInternal>();
		var pattern = UIHost.Make(typeof(PatternItemBaseInternal));
		pattern.transform.SetParent(win.transform);
		win.OriginalPatternObj = pattern;
		// The template is active and parented to the window, so it is among the pattern components
		// counted below.
		pattern.SetActive(true);
		var row = Object.Instantiate(UIHost.Make(typeof(ShopInventoryItemBaseInternal))).GetComponent<ShopInventoryItemBaseInternal>();
		row.Init(ItemFactory.ItemInstanceFromXML(items.Find(i => i.Name == "Detail Scarf")));
		row.DetailBtnOnClick();
		// The wait ends once three PatternItemBaseInternal components are under the window, the
		// active template included.
		PlayMode.RunUntil(() => win.GetComponentsInChildren<PatternItemBaseInternal>().Length == 3, 600);
		Assert.Equal("Detail Scarf", win.NameTxt.text);
		// This item is expected to have no Mios price: the text reads "-" and the Mios buy button
		// is disabled.
		Assert.Equal("-", win.MiosPriceTxt.text);
		Assert.False(win.BuyByMiosBtn.interactable);
		var check = win.GetComponentsInChildren<PatternItemBaseInternal>()[2];
		check.ItemOnClick();
		int gold = Session.Credits;
		win.BuyItemByGold();
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		// Waiting for both the balance change and the loading window to close keeps the asserts
		// from running while the purchase is still in progress.
		PlayMode.RunUntil(() => Session.Credits != gold && !LoadingWinBaseInternal.Instance.gameObject.activeSelf, 600);
		// The scarf costs 1 gold, so a balance of 10 before the purchase must read 9 after it.
		Assert.Equal(gold - 1, Session.Credits);
		Assert.Contains(Session.Inventory, i => i.Name == "Detail Scarf");
	}
}
