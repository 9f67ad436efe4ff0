using System;
using System.Xml.Serialization;

// A bundle item's contents as the server stores them (the item's Data): groups of items, each giving a number of draws
// (Amount, a Percentage of the group's total weight, or one of the ExactAmounts) weighted by each item's Weight.
[Serializable]
[XmlRootAttribute("BundleData")]
public class BundleData
{
    [XmlArrayItemAttribute("BundleGroup")]
    public BundleGroup[] BundleGroups;
}

[Serializable]
public class BundleGroup
{
    public enum BundleGroupModeType
    {
        Amount,
        Percentage,
        ExactAmounts
    }

    public BundleGroupModeType Mode;
    public int ModeValue;
    public int Amount;
    [XmlArrayItemAttribute("Amount")]
    public int[] Amounts;
    [XmlArrayItemAttribute("Item")]
    public BundleGroupItem[] Items;
}

[Serializable]
public class BundleGroupItem
{
    public int ItemID;
    public float Weight = 1;
}
