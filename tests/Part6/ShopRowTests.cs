using System.Collections.Generic;
using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The shop window's rows: each built from the shop's item list and initialised with Init(item), as ShopWin does.
[Collection("PlayMode")]
public class ShopRowTests
{
	static ShopInventoryItemBaseInternal Row(string name)
	{
		List<GameItem<XmlNode, XmlNode>> items = null;
		AppBootstrap.RequestGameItems<XmlNode, XmlNode>(0, r => items = r.GameItems, 0, 1);
		PlayMode.RunUntil(() => items != null, 600);
		var row = Object.Instantiate(UIHost.Make(typeof(ShopInventoryItemBaseInternal))).GetComponent<ShopInventoryItemBaseInternal>();
		row.Init(ItemFactory.ItemInstanceFromXML(items.Find(i => i.Name == name)));
		return row;
	}

	[Fact]
	public void BuyThroughTheConfirmDialogPaysAndAddsTheItem()
	{
		UIHost.LogIn();
		var row = Row("Paper Lantern");
		int mios = Session.Silver, owned = Session.Inventory.Count;
		Assert.True(row.MiosTgl.isOn && row.BuyBtn.interactable && row.BuyBtn.gameObject.activeSelf);
		row.BuyBtnOnClick();
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		PlayMode.RunUntil(() => Session.Silver != mios && !LoadingWinBaseInternal.Instance.gameObject.activeSelf, 600);
		Assert.Equal(mios - 1, Session.Silver);
		Assert.True(Session.Inventory.Count > owned);   // with the UI up, the notice's chat line opens the main UI, which loads the whole inventory
		Assert.Contains(Session.Inventory, i => i.Name == "Paper Lantern");
	}

	[Fact]
	public void WrongSkeletonHidesBuyAndGoldOnlyItemPicksGold()
	{
		UIHost.LogIn();
		var shirt = Row("Red Shirt");   // skeleton 1, the tester's avatar is skeleton 2
		Assert.False(shirt.BuyBtn.gameObject.activeSelf || shirt.DetailBtn.gameObject.activeSelf);
		var hat = Row("Green Hat");     // no Mios price
		Assert.True(hat.GoldTgl.isOn && !hat.MiosTgl.isOn);
	}
}
