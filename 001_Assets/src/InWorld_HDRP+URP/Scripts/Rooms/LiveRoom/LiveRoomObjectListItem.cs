using ValviVik.Teldevik.Utility;
using space.ValviVik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Live room object list item.
/// </summary>
[AddComponentMenu("")]
public class LiveRoomObjectListItem : MonoBehaviour
{
    /// <summary>
    /// The name.
    /// </summary>
    public Text NameField;

    /// <summary>
    /// The image.
    /// </summary>
    public Image ToggleField;

    /// <summary>
    /// The backing.
    /// </summary>
    private RoomFurnitureBaseInternal _backing;

    /// <summary>
    /// Setup the specified furn.
    /// </summary>
    /// <param name="furn">Furniture.</param>
    public void Setup(RoomFurnitureBaseInternal furn)
    {
        if (furn == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(furn.ItemName))
        {
            var sourceName = furn.GetComponent<VirtualGoodBaseInternal>();
            if (sourceName != null)
            {
                NameField.text = sourceName.Description.Name;
            }
        }
        else
        {
            NameField.text = furn.ItemName;
        }

        _backing = furn;
    }
}
