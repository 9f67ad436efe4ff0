using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Is a group of materials that has some information relevant to it
/// </summary>
public class LiveRoomMaterialPickerItem : MonoBehaviour
{
    /// <summary>
    /// The pick item holder.
    /// </summary>
    public RectTransform Container;

    /// <summary>
    /// The template item that fires the request.
    /// </summary>
    public LiveRoomMaterialPickerItemTemplate Template;

    /// <summary>
    /// The display name of the material group.
    /// </summary>
    public Text GroupName;
}
