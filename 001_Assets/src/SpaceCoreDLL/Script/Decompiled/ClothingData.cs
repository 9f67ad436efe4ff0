using System;
using System.Xml.Serialization;

/// <summary>
/// Data stored with a clothing item.
/// </summary>
[Serializable]
[XmlRoot("ClothingData")]
public class ClothingData
{
    public string Slots;
    public string BoneName;
    public ClothingItemLayer Layer;
}
