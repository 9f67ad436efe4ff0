/*
 * Outfit under a Suit root; the ID fields read elements spelled with an uppercase ID suffix.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("Suit")]
public class SuitInfo
{
    [XmlElementAttribute("UpperClothingID")]
    public int UpperClothingId;

    [XmlElementAttribute("LowerClothingID")]
    public int LowerClothingId;

    public string AttachmentIDs;

    [XmlElementAttribute("HeadID")]
    public int HeadId;
}
