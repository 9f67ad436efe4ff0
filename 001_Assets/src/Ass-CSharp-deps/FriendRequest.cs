/*
 * Reads a FriendRequests root as a list of FriendRequest entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

 [Serializable]
 [XmlRootAttribute("FriendRequests")]
public class FriendRequests : List<FriendRequest>
{}
