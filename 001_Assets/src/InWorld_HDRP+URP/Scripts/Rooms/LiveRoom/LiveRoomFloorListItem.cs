using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class LiveRoomFloorListItem : MonoBehaviour
{
    /// <summary>
    /// The floor name text.
    /// </summary>
    public Text FloorNameTxt;

    /// <summary>
    /// The capacity text.
    /// </summary>
    public Text CapacityTxt;

    /// <summary>
    /// The owner.
    /// </summary>
    public Text OwnerTxt;

    /// <summary>
    /// The switch button.
    /// </summary>
    public Button SwitchBtn;

    /// <summary>
    /// The edit button.
    /// </summary>
    public Button EditBtn;

    /// <summary>
    /// The room floor.
    /// </summary>
    private RoomFloorBaseInternal _roomFloor;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init(RoomFloorBaseInternal roomFloor)
    {
        _roomFloor = roomFloor;
        OwnerTxt.text = "";
        FloorNameTxt.text = _roomFloor.Name;
        CapacityTxt.text = "Capacity: " + ((_roomFloor.FilesizeAssigned <= 0)?"Shared":_roomFloor.FilesizeAssigned + " MB");

        if (_roomFloor.Owner > 0)
        {
            var friend = Session.FindFriendById(_roomFloor.Owner);
            OwnerTxt.text = Translation.Get("RoomRoleOwner") + ": " + (friend == null ? "" : friend.Name);
        }
        else
        {
            OwnerTxt.text = Translation.Get("RoomRoleOwner") + ": " + Translation.Get("RoomOwner");
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Switchs the button on click.
    /// </summary>
    public void SwitchBtnOnClick()
    {
    }

    /// <summary>
    /// Edits the button on click.
    /// </summary>
    public void EditBtnOnClick()
    {
    }
}
