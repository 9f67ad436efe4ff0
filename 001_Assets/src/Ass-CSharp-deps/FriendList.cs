/*
 * XML shape of a FriendList root holding Friend elements.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("FriendList")]
public class FriendList
{
    [XmlElementAttribute("Friend")]
    public Friend[] Friends;
}
