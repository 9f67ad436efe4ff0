/*
 * XmlSerializer shapes for the offer wall answer: offers, help link and direct-pay providers with
 * their price points.
 */
using System;
using System.Xml.Serialization;

// The SuperRewards offer wall answer: <response><params><links><help/></links></params><offers><offer/>...</offers></response>
[Serializable]
[XmlRoot("response")]
public class ApiResponse
{
    /// <summary>
    /// The @ escapes the C# keyword; the element name is "params".
    /// </summary>
    public srxmlParams @params;
    public srxmlOffers offers;
    public srxmlDirectpay directpay;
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
    /// <summary>
    /// XmlElement puts the offer elements directly inside offers, with no wrapper.
    /// </summary>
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

[Serializable]
public class srxmlDirectpay
{
    /// <summary>
    /// Expects a providers wrapper element holding provider items.
    /// </summary>
    [XmlArrayItem("provider")]
    public srxmlDirectpayProvider[] providers;
}

[Serializable]
public class srxmlDirectpayProvider
{
    public string image;
    public string description;
    public string pop_url;
    public srxmlPricePoints price_points;
}

[Serializable]
public class srxmlPricePoints
{
    [XmlElement("price")]
    public srxmlPrice[] price;
}

[Serializable]
public class srxmlPrice
{
    /// <summary>
    /// Parsed as an int; text that is not a number fails deserialization.
    /// </summary>
    public int points;
    public string local_text;
}
