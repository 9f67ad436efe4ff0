using System;
using System.Xml.Serialization;

// The SuperRewards offer wall answer: <response><params><links><help/></links></params><offers><offer/>...</offers></response>
[Serializable]
[XmlRoot("response")]
public class ApiResponse
{
    public srxmlParams @params;
    public srxmlOffers offers;
}

[Serializable]
public class srxmlParams
{
    public srxmlParamsLinks links;
}

[Serializable]
public class srxmlParamsLinks
{
    public string help;
}

[Serializable]
public class srxmlOffers
{
    [XmlElement("offer")]
    public srxmlOffersOffer[] offer;
}

[Serializable]
public class srxmlOffersOffer
{
    public string title;
    public string description;
    public string offer_type;
    public string image;
    public string requirements;
    public string click_url;
    public string payout_text;
}
