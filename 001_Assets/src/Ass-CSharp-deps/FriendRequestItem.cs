/*
 * Serializable friend request: the friend fields plus the request's ID.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class FriendRequest
{
    public int ID;

    public int RequestID;

    public string Name;

    public string PictureURL;

    public int Intimity;
}
