/*
 * Deserializes a ShopItemsResponse root into an array of customisable shop items.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRoot]
public class ShopItemsResponse {

    public CustomisableShopItem[] Items;
}
