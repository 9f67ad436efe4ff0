/*
 * Session details returned by a login, each read from an element named after its field.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class LoginResponse
{
    [XmlElementAttribute("Error")]
    public string Error;

    /// <summary>
    /// Unsigned, so the XML value must be a non-negative integer within uint range or
    /// deserialization fails.
    /// </summary>
    public uint PlayerID;

    public string SessionID;

    public string UserName;

    public string Title;

    public string ProfileImageURL;

    public string CommsServer;

    public uint LoginTimestamp;

    /// <summary>
    /// Flags such as IsGuest, Admin, EmailValidated and IsPremium are ints here, not bools.
    /// </summary>
    public int IsGuest;

    public int Admin;

    public string AssetURL;

    public string IPAddress;

    public int EmailValidated;

    public string HotBar;

    public int Mios;

    public int Jios;

    public int Credits;

    public int IsPremium;

    public int SocialGold;

    public int SocialSilver;

    public int SocialFlower;

    public string SiteName;

    public string SignupFrom;
}
