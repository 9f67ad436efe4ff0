/*
 * Fills one row of the rooms list from a region record and drives its buttons for info, enter,
 * access toggle and delete. Access changes and deletions go to the server through
 * AppBootstrap.UpdateRoomAccess. On success, the row reports back to the rooms window, which keeps
 * the enabled-room count and calls RefreshEnableBtn on every row so the buttons follow the limit.
 */
using System.Collections.Generic;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
internal class UserRoomItemBaseInternal : MonoBehaviour
{
    public SWButtonBaseInternal ItemBtn;
    public RawImage ButtonImg;
    public Text NameTxt;
    public SWButtonBaseInternal EnterBtn;
    public SWButtonBaseInternal EnableBtn;
    public Text EnableButtonTxt;
    public SWButtonBaseInternal DeleteBtn;
    public PublicRegion RoomInfo;
    public Text SizeTxt;
    public Text AccessTxt;
    public List<GameObject> StarList = new List<GameObject>();

    public void Init(PublicRegion roomInfo)
    {
        // Hidden up front; only the owner's row turns it back on further down.
        EnableBtn.gameObject.SetActive(false);
        RoomInfo = roomInfo;

        if (RoomInfo != null)
        {
            NameTxt.text = RoomInfo.Name;
            // Sizes of zero or less show an empty label.
            SizeTxt.text = roomInfo.FileSize > 0 ? roomInfo.FileSize + "mb" : "";
            // The key ends with the access enum's numeric value; for example, a value of 2 looks
            // up RoomAccess2.
            AccessTxt.text = Translation.Get("RoomAccess" + (int)roomInfo.Access);

            // Score bands map to zero to five stars: below 50 none, 50–99 one, 100–299 two,
            // 300–999 three, 1000–4999 four, and 5000 or more five. For example, a score of 250
            // gives two stars.
            var numStar = 0;
            if (RoomInfo.RankingScore < 50)
                numStar = 0;
            else if (RoomInfo.RankingScore < 100)
                numStar = 1;
            else if (RoomInfo.RankingScore < 300)
                numStar = 2;
            else if (RoomInfo.RankingScore < 1000)
                numStar = 3;
            else if (RoomInfo.RankingScore < 5000)
                numStar = 4;
            else numStar = 5;

            // The first numStar entries are shown and the rest hidden, so a list shorter than five
            // caps the stars drawn.
            for (var i = 0; i < StarList.Count; i++) StarList[i].SetActive(i < numStar);

            var previewPath = RoomInfo.PreviewPath;
            // Cleared first so an earlier texture does not stay visible while the preview loads
            // asynchronously.
            ButtonImg.texture = null;
            if (!string.IsNullOrEmpty(previewPath))
            {
                AssetLoader.LoadTexture(previewPath,
                    delegate(Texture2D texture) { ButtonImg.texture = texture; });
            }
            else
            {
                ButtonImg.texture = AssetLoader.GetTexture("Interface/MissingProfile");
            }

            var isMine = RoomInfo.OwnerID == (int) Session.AvatarID;
            EnterBtn.gameObject.SetActive(true);
            EnterBtn.interactable = RoomInfo.Access != AccessType.Disabled;
            EnableBtn.gameObject.SetActive(isMine);
            DeleteBtn.gameObject.SetActive(isMine);
        }

        // Activated even when roomInfo is null, which leaves the texts as they were.
        gameObject.SetActive(true);
    }

    public void ItemBtnOnClick()
    {
        // Only positive IDs open the info window.
        if (RoomInfo.ID > 0) UIManager.RoomInfoWin.Show(RoomInfo.ID);
    }

    public void EnableBtnOnClick()
    {
        // Stays non-interactive until the rooms window refreshes every row after a successful
        // change.
        EnableBtn.interactable = false;
        // Sends 1 to enable a disabled room and 0 to disable any other. A success response (Code
        // 1) then flips the local state between Disabled and Full.
        var access = RoomInfo.Access != AccessType.Disabled ? 0 : 1;

        AppBootstrap.UpdateRoomAccess(RoomInfo.ID, access, delegate(GenericResponse response) {
            if (response.Code == 1)
            {
                RoomInfo.Access = RoomInfo.Access != AccessType.Disabled ? AccessType.Disabled : AccessType.Full;
                EnableButtonTxt.text = RoomInfo.Access == AccessType.Disabled ? Translation.Get("GeneralEnable") : Translation.Get("GeneralDisable");

                UIManager.UserRoomsWin.RoomAccessUpdated(RoomInfo.Access != AccessType.Disabled);
            }
            else
            {
                if (!string.IsNullOrEmpty(response.Message))
                InfoWinBaseInternal.Show(response.Message, Translation.Get("GeneralError"));
            }
        });
    }

    public void DeleteBtnOnClick()
    {
        ConfirmWinBaseInternal.Instance.Show(
            delegate
            {
                // Deletion uses the same call with -1 and runs only after the user confirms.
                AppBootstrap.UpdateRoomAccess(RoomInfo.ID, -1, delegate(GenericResponse response)
                {
                    if (response.Code == 1)
                    {
                        UIManager.UserRoomsWin.RoomDeleted(RoomInfo.ID);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(response.Message))
                            InfoWinBaseInternal.Show(response.Message, Translation.Get("GeneralError"));
                    }
                });
            },
            null,
            "",
            Translation.Get("ConfirmDelete"),
            Translation.Get("ButtonDelete"));
    }

    public void EnterBtnOnClick()
    {
        UIManager.UserRoomsWin.Hide();
        WorldManager.UserSetRoom(RoomInfo.ID);
    }

    public void RefreshEnableBtn(bool isAllowEnable)
    {
        if (RoomInfo.OwnerID == Session.AvatarID)
        {
            NameTxt.text = RoomInfo.Name;

            EnableBtn.gameObject.SetActive(true);
            // An enabled room can always be disabled, but a disabled one can be enabled only while
            // the window allows another. For example, 2 of 2 enabled blocks it.
            EnableBtn.interactable = RoomInfo.Access != AccessType.Disabled || isAllowEnable;
            EnableButtonTxt.text = RoomInfo.Access == AccessType.Disabled
                ? Translation.Get("GeneralEnable")
                : Translation.Get("GeneralDisable");

            EnterBtn.interactable = RoomInfo.Access != AccessType.Disabled;
        }
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }
}
