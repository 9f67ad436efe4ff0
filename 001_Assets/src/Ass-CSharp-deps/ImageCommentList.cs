/*
 * Reads a Messages root whose repeated Message elements are the image's comments.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("Messages")]
public class ImageCommentList
{
    [XmlElementAttribute("Message")]
    public MailMessage[] Comments;
}
