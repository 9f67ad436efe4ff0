/*
 * Reads a UserImageList root of repeated UserImages elements into an array.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("UserImageList")]
public class UserImageList
{
    [XmlElementAttribute("UserImages")]
    public UserImage[] UserImages;
}
