/*
 * Subscription limits plus the available public regions, read from an AvailableRegions wrapper of
 * PublicRegion elements.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class UserRegions {
    public int SubscriptionTier;
    public int NumberOfRegions;
    public int UsersPerRegion;
    public int FileSize;

    [XmlArrayItemAttribute("PublicRegion")]
    public PublicRegion[] AvailableRegions;
}
