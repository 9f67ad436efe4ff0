/*
 * Room profile with stats, access type and a list of members with their roles.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute]
public class RoomProfile
{
    public int RoomId;

    public string Name;

    public string Since;

    public string Description;

    public string Url;

    public string Icon;

    public string PreviewImage;

    public int Likes;

    public int Visits;

    public int FileSize;

    public int SpawnLimit;

    public int Voip;

    /// <summary>
    /// The element name comes from this field name exactly as written, Acess.
    /// </summary>
    public AccessType Acess;

    /// <summary>
    /// Members are read from a Members wrapper holding repeated Member entries.
    /// </summary>
    [XmlArrayItemAttribute("Member")]
    public List<MemberData> Members;
}

[Serializable]
public class MemberData
{
    public int ID;

    public string Name;

    public string PictureURL;

    public MemberRole Role;
}
