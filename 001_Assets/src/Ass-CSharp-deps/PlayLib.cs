/*
 * Reads a PlayLib root of repeated PlayInfo elements, each naming a playable item with its path
 * and duration.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("PlayLib")]
public class PlayLib
{
    [XmlElementAttribute("PlayInfo")]
    public PlayInfo[] PlayInfoArray;
}

[Serializable]
public class PlayInfo
{

    public int Id;

    public string Name;

    public string Brand;

    public string Path;

    public int Duration;

}
