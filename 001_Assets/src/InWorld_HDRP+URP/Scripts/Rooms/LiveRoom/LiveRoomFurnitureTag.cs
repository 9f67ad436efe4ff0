using UnityEngine;

/// <summary>
/// Live room furniture tag.
/// Used internally to identify an object as part of live room data
/// </summary>
public class LiveRoomFurnitureTag : MonoBehaviour
{
    /// <summary>
    /// The player item ID.
    /// </summary>
    public int PlayerItemID;

    /// <summary>
    /// The browser URL.
    /// </summary>
    public string URL;
}
