/*
 * Public profile of a user; unlike EditingProfile, Country here is a string and social counts are
 * included.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class UserProfile
{
    public string UserName;

    public string Title;

    public string RealName;

    public string Gender;

    public string Since;

    public string Country;

    public string City;

    public int SocialGold;

    public int SocialSilver;

    public int SocialFlower;

    public string ProfileImageURL;

    public string Interests;

    public string About;
}
