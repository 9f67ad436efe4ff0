using UnityEngine;
using UnityEngine.UI;

public class LiveRoomMaterialItem : MonoBehaviour
{
    /// <summary>
    /// The name of the material.
    /// </summary>
    public Text Name;

    /// <summary>
    /// The selected material.
    /// </summary>
    private RoomMaterialBaseInternal _material;


    /// <summary>
    /// Called when the item is selected to trigger a pick of a new material
    /// </summary>
    public void SelectForPicking()
    {
        LiveRoomWindow.Instance.MaterialWin.Picker.gameObject.SetActive(true);
    }

    /// <summary>
    /// Setup the specified item.
    /// </summary>
    /// <param name="item">Item.</param>
    public void Setup(RoomMaterialBaseInternal item)
    {
        _material = item;
        Name.text = item.Name;
    }
}
