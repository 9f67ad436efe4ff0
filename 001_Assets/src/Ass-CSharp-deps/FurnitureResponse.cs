/*
 * Reads a Furnitures root holding a FurnitureList of Furniture elements and an asset URL.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("Furnitures")]
public class FurnitureResponse
{

    [XmlArrayItemAttribute("Furniture")]
    [XmlArrayAttribute]
    public Furniture[] FurnitureList;

    public string AssetURL;

}
