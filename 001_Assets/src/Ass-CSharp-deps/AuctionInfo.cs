using System;
using System.Xml.Serialization;

[Serializable]
public class AuctionInfo
{
    public int ID;

    public int OwnerID;

    public string Name;

    public string Category;

    public string Preview;

    public int Credits;

    public int Mios;

    public int MyBid;

    public int TimeLeft;
}

[Serializable]
[XmlRootAttribute("AuctionList")]
public class AuctionList
{
    [XmlElementAttribute("AuctionInfo")]
    public AuctionInfo[] AuctionInfos;
}
