/*
 * Data shapes for XML-serialised activity settings, activity lists and ranking tables.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
[XmlTypeAttribute(TypeName = "Setting")]
public class ActivityInfoSetting
{
    public string Parameter;
    public string Value;
}

[Serializable]
[XmlRootAttribute("Activities")]
public class Activities : List<Activity>
{
}

[Serializable]
[XmlRootAttribute("ActivityRank")]
public class ActivityRank
{
    public int Level;
    public bool IsRanking;
    /// <summary>
    /// Today's and all-time ranks are each wrapped in their own element, with one Rank element per
    /// entry.
    /// </summary>
    [XmlArrayAttribute("RanksToday")]
    [XmlArrayItemAttribute("Rank")]
    public RankScore[] RanksToday;
    public RankScore MyRankToday;
    [XmlArrayItemAttribute("Rank")]
    [XmlArrayAttribute("RanksAllTime")]
    public RankScore[] RanksAllTime;
    public RankScore MyRankAllTime;
}
