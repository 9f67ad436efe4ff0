/*
 * One mail or comment message with sender, recipient, read status, type and attachment prices.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class MailMessage
{
    public string Content;

    public string FromUserName;

    public uint FromUserID;

    public string ToUserName;

    public uint ToUserID;

    public int ID;

    public string Time;

    /// <summary>
    /// Outside of NPC (or self Client)Representation of read/unread states
    /// </summary>
    public MailStatus Status;

    public MailType Type;

    /// <summary>
    /// These three read lowercase elements attachmentid, mios and credits, unlike the PascalCase
    /// fields above.
    /// </summary>
    [XmlElementAttribute("attachmentid")]
    public int AttachmentID;

    [XmlElementAttribute("mios")]
    public int MiosPrice;

    [XmlElementAttribute("credits")]
    public int CreditsPrice;
}
