/*
 * Price point holding both a display price string and a price in US cents.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ProductPricePoint
{
    public int ID;

    public int ChannelID;

    public string Price;

    public int PriceUSCents;

    public string Product;

    public int Amount;
}
