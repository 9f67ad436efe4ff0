/*
 * Creates a shop window and one item with a name, description and brand, and calls
 * IsAllowedBySearchFilter directly. Each word may match the name, description or brand in any
 * order or case, and a single unmatched word rejects the item. A quoted "creator:" with no value
 * must still let the item through.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ShopSearchTests
{
	[Fact]
	public void FreeTextMatchesEachWordAnywhereAndRejectsAMissingWord()
	{
		PlayMode.Reset();
		var shop = new GameObject("ShopWin").AddComponent<ShopWinBaseInternal>();
		var item = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { ItemID = 7, Name = "Red Hat", Description = "A warm cap", Brand = "Acme" });
		Assert.True(shop.IsAllowedBySearchFilter(item, "hat red"));
		Assert.True(shop.IsAllowedBySearchFilter(item, "warm acme"));
		Assert.False(shop.IsAllowedBySearchFilter(item, "red boots"));
	}

	[Fact]
	public void AHalfTypedCreatorFilterDoesNotBreakTheList()
	{
		PlayMode.Reset();
		var shop = new GameObject("ShopWin").AddComponent<ShopWinBaseInternal>();
		var item = ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { ItemID = 7, Name = "Red Hat", Description = "A warm cap", Brand = "Acme" });
		Assert.True(shop.IsAllowedBySearchFilter(item, "\"creator:\""));
	}
}
