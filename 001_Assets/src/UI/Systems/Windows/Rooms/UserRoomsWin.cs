/*
 * Shows a user's rooms by fetching the region list, building a row per region from a template, and
 * tracking how many regions are enabled against how many are allowed. Rows call back into
 * RoomAccessUpdated and RoomDeleted, which adjust that count and rewrite the counter label. Access
 * changes also refresh every row, so enabling is offered only while the count is below the limit.
 */
using System;
using System.Collections.Generic;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[AddComponentMenu("")]
public class UserRoomsWinBaseInternal : MonoBehaviour
{
    public Text TitleTxt;
    public Scrollbar RoomsScrollbar;
    public GameObject OriginalRoomObj;
    public Text StatisticInfoTxt;
    public GridLayoutGroup ContentGridGroup;
    public RectTransform ContentRect;

    private List<UserRoomItemBaseInternal> _roomItemList = new List<UserRoomItemBaseInternal>();
    /// <summary>
    /// Limit from the server; it stays at 1 until the first fetch answers.
    /// </summary>
    private int _allowedNumberOfRegions = 1;
    private int _enabledNumberOfRegions;
    public Text SubscriptionText;
    public Text RegionSizeText;
    public Text RegionsText;
    public Text ConcurrencyText;
    public GameObject ButtonsPanelGO;
    public SWButtonBaseInternal ManageSubscriptionButton;
    public SWButtonBaseInternal CreateRoomButton;
    /// <summary>
    /// True while fewer regions are enabled than allowed; for example, 1 enabled of 2 allowed gives
    /// true, and 2 of 2 gives false.
    /// </summary>
    public bool IsAllowEnableRoom
    {
        get { return _enabledNumberOfRegions < _allowedNumberOfRegions; }
    }

    public void Show(uint userid = 0, string username = "")
    {
        // A zero ID means the signed-in user, whose name then replaces any name passed in.
        if (userid == 0)
        {
            userid = Session.AvatarID;
            username = Session.UserName;
        }

        TitleTxt.text = Translation.Get("RoomUserRoomsTitle") + (string.IsNullOrEmpty(username) ? "" : " - " + username);
        LoadingWinBaseInternal.Instance.Show(false);

        // start loading
        _enabledNumberOfRegions = 0;

        AppBootstrap.FetchRoomList(userid, delegate(UserRegions response)
        {
            _allowedNumberOfRegions = response.NumberOfRegions;
            // Old rows are destroyed before the new list is built, so repeated Show calls don't
            // stack rows.
            _roomItemList.ForEach(item => item.Dispose());
            _roomItemList.Clear();
            // load rooms
            for (var i = 0; i < 5; i++)
            {
                // Only the first five regions get rows and are counted; regions past that are
                // neither shown nor included in the enabled count.
                if (i < response.AvailableRegions.Length)
                {
                    if (response.AvailableRegions[i].Access != AccessType.Disabled)
                        _enabledNumberOfRegions++;
                    AddRoomItem(response.AvailableRegions[i]);
                }
            }

            // Rich text that puts a dimmed label above a bold count such as 2/3, meaning enabled
            // over allowed.
            RegionsText.text = string.Format("<color=#FFFFFF80>{0}</color>\n<b><size=18>{1}</size></b>", Translation.GetDefault("RegionCount", "Regions"), _enabledNumberOfRegions + "/" + _allowedNumberOfRegions);

            RefreshRoomItems();

            gameObject.SetActive(true);
        });
    }

    void OpenBillingPortal()
    {
        UIBaseInternal.OpenURL("https://www.billingportal.com/s/example/login/password");
    }

    void OpenBuyland()
    {
        UIBaseInternal.OpenURL("https://curator.example/buyland");
    }

    public void Hide()
    {
        base.gameObject.SetActive(false);
    }

    public void CreateRoomBtnOnClick()
    {
        if (Session.IsGuest)
        {
            // Guests are offered registration instead of a new room.
            ConfirmWinBaseInternal.Instance.Show(PlatformChecks.RedirectAuth,
                null,
                "",
                Translation.Get("ConfirmRegister"),
                Translation.Get("ButtonRegisterNow"),
                Translation.Get("ButtonNotNow"));
        }
        else
        {
            CreateRoomButton.interactable = false;
            LoadingWinBaseInternal.Instance.Show(false);
            HintManager.CreateDefault("My Space", "Creating your space...", Constants.NoticeType.Info);

            // On completion, Show reloads the list for the signed-in user, picking up the new
            // room.
            AppBootstrap.CreateRoom(delegate {
                Show();
            }, "", 0);
        }
    }

    public void RefreshRoomItems()
    {
        for (int i = 0; i < _roomItemList.Count; i++)
        {
            _roomItemList[i].RefreshEnableBtn(IsAllowEnableRoom);
        }
    }

    public void RoomAccessUpdated(bool isEnabled)
    {
        // Moves the count by one in the direction of the change and refreshes all rows, since
        // crossing the limit changes which enable buttons are clickable.
        _enabledNumberOfRegions += isEnabled ? 1 : -1;
        RegionsText.text = string.Format("<color=#FFFFFF80>{0}</color>\n<b><size=18>{1}</size></b>", Translation.GetDefault("RegionCount", "Regions"), _enabledNumberOfRegions + "/" + _allowedNumberOfRegions);
        RefreshRoomItems();
    }

    public void RoomDeleted(int roomId)
    {
        for (int i = 0; i < _roomItemList.Count; i++)
        {
            // Only the first row with this ID is removed, and an enabled room also lowers the
            // count.
            if (_roomItemList[i].RoomInfo.ID == roomId)
            {
                if (_roomItemList[i].RoomInfo.Access != AccessType.Disabled)
                {
                    _enabledNumberOfRegions--;
                    RegionsText.text = string.Format("<color=#FFFFFF80>{0}</color>\n<b><size=18>{1}</size></b>", Translation.GetDefault("RegionCount", "Regions"), _enabledNumberOfRegions + "/" + _allowedNumberOfRegions);
                }

                _roomItemList[i].Dispose();
                _roomItemList.RemoveAt(i);
                break;
            }
        }
    }

    void AddRoomItem(PublicRegion room)
    {
        var obj = (GameObject)Instantiate(OriginalRoomObj);
        // Placed beside the template under the same parent. Passing false keeps the template's
        // local layout values instead of its world position.
        obj.transform.SetParent(OriginalRoomObj.transform.parent, false);

        var roomItem = obj.GetComponent<UserRoomItemBaseInternal>();

        if (roomItem != null)
        {
            roomItem.Init(room);
            _roomItemList.Add(roomItem);
        }
    }
}
