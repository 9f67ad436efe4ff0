using System;
using System.Xml;

// Makes the inventory item class that an item's TypeCode names ("InventoryClothing", ...) and unpacks the item into it.
public static partial class ItemFactory
{
	public static PlayerInventoryItem ItemInstanceFromXML(GameItem<XmlNode, XmlNode> gameItem)
	{
		Type type = string.IsNullOrEmpty(gameItem.TypeCode) ? null : typeof(PlayerInventoryItem).Assembly.GetType(gameItem.TypeCode);
		// An empty or unknown type code, an abstract type or one not derived from
		// PlayerInventoryItem all fall back to InventoryInert, so every item gets an instance.
		if (type == null || type.IsAbstract || !type.IsSubclassOf(typeof(PlayerInventoryItem)))
			type = typeof(InventoryInert);
		// The true argument lets item classes with a non-public parameterless constructor be built
		// too.
		PlayerInventoryItem item = (PlayerInventoryItem)Activator.CreateInstance(type, true);
		item.Unpack(gameItem);
		return item;
	}

	public static PlayerInventoryItem CreateInventoryItem(GameItem<XmlNode, XmlNode> gameItem)
	{
		return ItemInstanceFromXML(gameItem);
	}
}
