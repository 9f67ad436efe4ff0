/*
 * Deserializes a Rocks root whose repeated Rock elements each pair a rock ID with display text.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("Rocks")]
public class FlagRockText
{
    [XmlElementAttribute("Rock")]
    public Rock[] Rocks;
    
}

[Serializable]
public class Rock
{
    public string RockID;
    public string ShowText;
}
