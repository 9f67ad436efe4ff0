/*
 * Models an RSS 2.0 feed for XML serialisation: a root with a version attribute, one channel and
 * its items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("rss")]
public class Rss
{
    [XmlAttributeAttribute]
    public string version = "2.0";
    public RssChannel channel = new RssChannel();
}

[Serializable]
[XmlRootAttribute("channel")]
public class RssChannel
{
    public string title;
    public string link;
    public string description;
    /// <summary>
    /// Items are written as repeated item elements directly inside channel, not wrapped in a list
    /// element.
    /// </summary>
    [XmlElementAttribute]
    public List<RssItem> item = new List<RssItem>();
}

[Serializable]
[XmlTypeAttribute("Item")]
public class RssItem
{
    public string pubDate;
    public string title;
    public string link;
    public string guid;
    public string description;
    public string author;
    public string creator;
    public int comments;
}
