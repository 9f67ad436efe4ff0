/*
 * Login reward block with lowercase reward, days and mios elements under a root named
 * LoginRewards.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute]
public class LoginRewards
{
    [XmlElementAttribute("reward")]
    public Reward Reward;

    [XmlElementAttribute("days")]
    public int Days;

    [XmlElementAttribute("mios")]
    public int Mios;
}


/// <summary>
/// Reward details read from lowercase id, type, icon and name elements.
/// </summary>
[Serializable]
public class Reward
{
    [XmlElementAttribute("id")]
    public int ID;

    [XmlElementAttribute("type")]
    public int Type;

    [XmlElementAttribute("icon")]
    public string Icon;

    [XmlElementAttribute("name")]
    public string Name;

}
