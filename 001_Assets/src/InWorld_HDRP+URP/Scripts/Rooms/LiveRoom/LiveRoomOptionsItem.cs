using UnityEngine;
using UnityEngine.UI;

public class LiveRoomOptionsItem : MonoBehaviour
{
    /// <summary>
    /// The name field.
    /// </summary>
    public Text Name;

    /// <summary>
    /// The text of the button.
    /// </summary>
    public Text ButtonText;

    /// <summary>
    /// The current state.
    /// </summary>
    internal bool CurrentState;

    /// <summary>
    /// The ID.
    /// </summary>
    internal string ID;

    /// <summary>
    /// Toggle on the current setting.
    /// </summary>
    public void Toggle()
    {
        CurrentState = !CurrentState;
        ButtonText.text = !CurrentState ? "Enable" : "Disable";
    }

    /// <summary>
    /// Setup the specified item.
    /// </summary>
    /// <param name="item">Item.</param>
    public void Setup(RoomSettingBaseInternal item)
    {
        ID = item.ID;
        Name.text = item.Name;
        ButtonText.text = !CurrentState ? "Enable" : "Disable";
    }
}
