using System.Xml;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Furniture and material packs used from the inventory only tell the player they belong to room editing; inert items are usable only as item 1.
[Collection("PlayMode")]
public class InventoryRoomItemsTests
{
	/// <summary>
	/// PlayerGameItemID is the ItemID plus 950, so each item built here gets its own one.
	/// </summary>
	static PlayerInventoryItem Item(string type, int id) => ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = type, PlayerGameItemID = 950 + id, ItemID = id, Name = type });

	[Fact]
	public void RoomItemsPointToRoomEditAndOnlyInertItemOneIsUsable()
	{
		PlayMode.Reset();
		foreach (var type in new[] { "InventoryFurniture", "InventoryMaterialPack" })
		{
			// The log is cleared for each type, so the assertion only matches the message from
			// that type's Use.
			LogHistory.Clear();
			Item(type, 3).Use();
			Assert.Contains(LogHistory.Entries, e => e.Message.Contains("Edit your room") && e.Message.Contains("room customisation only"));
		}
		// For inert items, Usable depends on ItemID alone: 1 is usable and 2 is not.
		Assert.True(Item("InventoryInert", 1).Usable);
		Assert.False(Item("InventoryInert", 2).Usable);
	}

	// A decal pack is not used from the inventory; its symbol package comes from the asset server.
	[Fact]
	public void DecalPackHandsItsDownloadedSymbolPackage()
	{
		PlayMode.Reset();
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var pack = (InventoryDecalPack)ItemFactory.ItemInstanceFromXML(new GameItem<XmlNode, XmlNode> { TypeCode = "InventoryDecalPack", PlayerGameItemID = 960, ItemID = 60, Name = "Stars", Path = "items/60/stars.bundle" });
		var symbols = ScriptableObject.CreateInstance<SymbolPackage>();
		// The loader's private static cache is seeded under the resolved URL of the item's Path,
		// so the lookup finds the package without a download.
		var cache = (System.Collections.Generic.IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.GetUrl("items/60/stars.bundle")] = symbols;
		SymbolPackage got = null;
		pack.GetDecalPack(p => got = p);
		// A few frames let the loader hand the package to the callback.
		PlayMode.Run(3);
		Assert.False(pack.Usable);
		Assert.Same(symbols, got);
	}
}
