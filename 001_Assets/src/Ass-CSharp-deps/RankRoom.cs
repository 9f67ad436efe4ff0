/*
 * Reads a RoomRankingList root of repeated Room elements, each with likes and a ranking score.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("RoomRankingList")]
public class RankRoom
{
    [XmlElementAttribute("Room")]
    public RankRoomItem[] Rooms;
}

[Serializable]
public class RankRoomItem
{
    public int ID;
    public string Name;
    public int Likes;
    public int RankingScore;
}
