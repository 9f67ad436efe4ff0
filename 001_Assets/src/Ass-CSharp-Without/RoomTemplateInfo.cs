/*
 * Reads a RoomTemplates root as a list of Template elements, each giving an ID, name and preview
 * image.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("RoomTemplates")]
public class RoomTemplates : List<RoomTemplate>
{}

[Serializable]
[XmlTypeAttribute("Template")]
public class RoomTemplate
{
    public int ID;

    public string Name;

    public string PreviewImage;
}
