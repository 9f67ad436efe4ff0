/*
 * XML shapes for an activity (ID, name, settings as Setting items) and for a reward (item ID,
 * name, amount).
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlTypeAttribute(TypeName = "Activity")]
public class Activity
{
    public int ID;
    public string Name;
    [XmlArrayItemAttribute("Setting")]
    public ActivityInfoSetting[] Settings;
}

[Serializable]
[XmlTypeAttribute(TypeName = "Reward")]
public class ActivityReward
{
    public int ItemID;
    public string Name;
    public int Amount;
}
