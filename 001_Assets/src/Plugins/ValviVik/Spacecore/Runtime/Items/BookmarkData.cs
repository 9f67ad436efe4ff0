/*
 * An XML-serialisable saved spot: region ID, name, position and rotation.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("BookmarkData")]
public class BookmarkData
{
    public int RegionID;
    public string Name;
    public float X;
    public float Y;
    public float Z;
    public float Rotation;
}
