/*
 * Holds upgrade fields read from XML whose root element is UpgradeInfo.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute]
public class UpgradeInfo
{
    public int UpgradeRequired;
    public int UpgradeAvailable;
    public string UpgradeUrl;
}
