/*
 * XML shapes for an activity's info: costs, rewards, XP and level, settings, keyed groups of keyed
 * items, and error fields.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("ActivityInfo")]
public class ActivityInfo
{
    public string Name;
    public string Description;
    public int Cost;
    public int RewardBase;
    public int RewardBonus;
    public int IsRanking;
    public int CurrentXP;
    public int Level;
    public int NextLevelXP;
    [XmlArrayItemAttribute("Setting")]
    public ActivityInfoSetting[] Settings = new ActivityInfoSetting[0];
    [XmlArrayItemAttribute("Group")]
    public ActivityInfoItemGroup[] Items = new ActivityInfoItemGroup[0];
    public string ActivityErrorDescription;
    public string ActivityErrorCode;
    public string ActivityErrorDescriptionLocalised;
}

[Serializable]
[XmlTypeAttribute(TypeName = "Group")]
public class ActivityInfoItemGroup
{
    [XmlAttributeAttribute]
    public string Key;
    /// <summary>
    /// XmlElement puts the Item elements directly inside Group, with no wrapper element.
    /// </summary>
    [XmlElementAttribute("Item")]
    public ActivityInfoItem[] Value = new ActivityInfoItem[0];
}

[Serializable]
[XmlTypeAttribute(TypeName = "Item")]
public class ActivityInfoItem
{
    [XmlAttributeAttribute]
    public string Key;
    /// <summary>
    /// The value is the element's text content; Key comes from its attribute.
    /// </summary>
    [XmlTextAttribute]
    public string Value;
}
