using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Room floor window.
/// </summary>
public class LiveRoomFloorWin : MonoBehaviour
{
    /// <summary>
    /// The name input.
    /// </summary>
    public SWInputFieldBaseInternal NameInput;

    /// <summary>
    /// The capacity input.
    /// </summary>
    public SWInputFieldBaseInternal CapacityInput;

    /// <summary>
    /// The capacity tip txt.
    /// </summary>
    public Text CapacityTipTxt;

    /// <summary>
    /// The error info text.
    /// </summary>
    public Text ErrorInfoTxt;

    /// <summary>
    /// The friends drop down.
    /// </summary>
    public SWDropDownListBaseInternal FriendsDropDown;

    /// <summary>
    /// The room floor.
    /// </summary>
    private RoomFloorBaseInternal _roomFloor;

    /// <summary>
    /// Free space left on the server for this floor.
    /// </summary>
    private int _maxFreeSize;

    /// <summary>
    /// Show the specified roomFloor.
    /// </summary>
    /// <param name="roomFloor">Room floor.</param>
    public void Show(RoomFloorBaseInternal roomFloor)
    {
        ErrorInfoTxt.text = "";
        _roomFloor = roomFloor;
        gameObject.SetActive(true);

        if (Session.FriendList != null && Session.FriendList.Friends != null)
        {
            DisplayFriendsList(roomFloor.Owner);
        }
        else
        {
            Session.LoadFriendList(() =>
            {
                DisplayFriendsList(roomFloor.Owner);
            });
        }


        CapacityInput.text = roomFloor.FilesizeAssigned > 0 ? roomFloor.FilesizeAssigned.ToString() : "";
        NameInput.text = roomFloor.Name;

        if (roomFloor.FilesizeAssigned > 0)
        {
            _maxFreeSize = roomFloor.FilesizeAssigned;
        }
        else
        {
            _maxFreeSize = roomFloor.FilesizeUsed;
        }

        CapacityTipTxt.text = "MB [Max " + _maxFreeSize.ToString() + "MB]";
    }

    /// <summary>
    /// Hide this instance.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Capacities the input on value changed.
    /// </summary>
    public void CapacityInputOnValueChanged()
    {
        int cap = 0;
        if (!string.IsNullOrEmpty(CapacityInput.text.Trim()))
        {
            if (int.TryParse(CapacityInput.text.Trim(), out cap))
            {
                if (cap > _maxFreeSize)
                {
                    CapacityInput.text = _maxFreeSize.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Saves the button on click.
    /// </summary>
    public void SaveBtnOnClick()
    {
        ErrorInfoTxt.text = "";

        LoadingWinBaseInternal.Instance.Show();

        _roomFloor.Name = NameInput.text.Trim();

        // Update Owner
        _roomFloor.Owner = FriendsDropDown.SelectedId;

        int cap = 0;
        if (!string.IsNullOrEmpty(CapacityInput.text.Trim()))
        {
            if (int.TryParse(CapacityInput.text.Trim(), out cap))
            {
                if (cap > _maxFreeSize)
                {
                    CapacityInput.text = _maxFreeSize.ToString();
                    cap = _maxFreeSize;
                }

                _roomFloor.FilesizeAssigned = cap;
            }
        }

        LoadingWinBaseInternal.Instance.Hide();
    }

    /// <summary>
    /// Displays the friends list.
    /// </summary>
    private void DisplayFriendsList(int selectedId = -1)
    {
        if (Session.FriendList != null && Session.FriendList.Friends != null)
        {
            var friends = Session.FriendList.Friends;
            var values = new System.Collections.Generic.Dictionary<int, string>
            {
                { 0, Translation.Get("RoomOwner") }
            };

            for (var i = 0; i < friends.Length; i++)
            {
                values.Add(friends[i].ID, friends[i].Name);
            }

            FriendsDropDown.Init(values, selectedId);
        }
    }
}
