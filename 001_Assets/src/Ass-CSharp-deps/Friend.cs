/*
 * Serializable friend entry: ID, name, picture URL and intimity value.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class Friend
{
    public int ID;

    public string Name;

    public string PictureURL;

    public int Intimity;
}
