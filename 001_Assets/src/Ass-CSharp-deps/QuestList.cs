/*
 * Reads a Quests root of repeated Quest elements into an array.
 */
using System;
using System.Xml.Serialization;


[Serializable]
[XmlRootAttribute("Quests")]
public class QuestList
{
    [XmlElementAttribute("Quest")]
    public Quest[] QuestArray;
}
