/*
 * One player's playlist of PlayInfo entries, and a list type that holds several such playlists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class PlayerPlaylist
{
    public int Id;

    public int PlayerId;

    public string PlayerName;

    [XmlElementAttribute("PlayInfo")]
    public PlayInfo[] PlayInfoArray;
}

[Serializable]
public class JukeboxPlayerLists : List<PlayerPlaylist>
{
}
