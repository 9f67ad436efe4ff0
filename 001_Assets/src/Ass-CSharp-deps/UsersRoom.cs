/*
 * Whether the user has a room, with its background and theme IDs.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute]
public class UserRoom
{
    public bool HasRoom;
    public int BackgroundID;
    public int ThemeID;
}
