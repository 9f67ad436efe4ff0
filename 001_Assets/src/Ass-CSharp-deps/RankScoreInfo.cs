/*
 * Leaderboard with a Ranks wrapper of Rank entries plus the player's own rank, all values kept as
 * strings.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("Leaderboard")]
public class RankScoreInfo
{
    [XmlArrayItemAttribute("Rank")]
    [XmlArrayAttribute("Ranks")]
    public RankScore[] TopScores;
    public RankScore MyRank;
}

[Serializable]
public class RankScore
{
    public string Number;
    public string Username;
    public string Points;
}
