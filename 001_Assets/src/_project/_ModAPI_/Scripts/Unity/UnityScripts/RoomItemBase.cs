/*
 * Holds one row of the region list. Init fills name, occupancy, star rating, thumbnail and enter
 * label from a PublicRegion and returns the row's scaled height. Clicking the row reports it to
 * the map window as the selection. The enter button either portals to the region or, for large
 * regions on feature-locked platforms, offers a download instead.
 */
using System;
using System.Collections.Generic;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class RoomItemBaseInternal : MonoBehaviour 
{
    /// <summary>
    /// The map window makes this non-interactable while this row is selected.
    /// </summary>
    public SWButtonBaseInternal ItemBtn;
    public RawImage ButtonImg;
    public Text NameTxt;
    public Text AmountTxt;
    public Text EnterButtonTxt;
    public List<GameObject> StarList = new List<GameObject>();

    public PublicRegion RoomInfo;
    public RectTransform ItemRect;
    /// <summary>
    /// Row height in canvas units, set to 60 by Init.
    /// </summary>
    public float Height;
    
    public void ItemBtnOnClick()
    {
        UIManager.MapWin.RoomSelected(this);
    }

    // programmatic callback from Unity Button component
    public void EnterBtnOnClick()
    {
        // On a feature-locked platform, a region with Memory above 512 is not entered. Instead, a
        // confirm dialog offers a download page whose address is derived from BaseUrl, and the
        // method returns.
        if(PlatformChecks.IsFeatureLocked() )
        {
            if (RoomInfo.Memory > 512)
            {
                ConfirmWinBaseInternal.Instance.Show(() =>
                {
                    UIBaseInternal.OpenURL(AppBootstrap.BaseUrl.Replace("worldapi", "download"), false, false);
                }, null, "", Translation.Get("DownloadForRegion"), Translation.Get("ButtonDownload"), Translation.Get("ButtonNotNow"), "", 0, 0, "");
                return;
            }
        }
        UIManager.MapWin.EnderRoom(RoomInfo.ID);
    }

    public float Init(PublicRegion roomInfo, RoomCategory category)
    {
        Height = 60;

        RoomInfo = roomInfo;
        if (RoomInfo != null)
        {
            NameTxt.text = RoomInfo.Name;

            int lastOccu = 0;
            // With regions, capacity is MaxAvatars per region and occupancy is summed across them:
            // 3 regions at 20 show e.g. 14 / 60. With none, capacity is MaxAvatars and occupancy
            // 0.
            int maxOccu = RoomInfo.Regions.Length != 0 ? RoomInfo.Regions.Length * RoomInfo.MaxAvatars : RoomInfo.MaxAvatars;
            for (int i = 0; i < RoomInfo.Regions.Length; i++)
            {
                lastOccu += RoomInfo.Regions[i].Count;
            }
            AmountTxt.text = lastOccu + " / " + maxOccu;

            int starCount = 0;
            // Public rooms always get five stars. Others map RankingScore through thresholds 50,
            // 100, 300, 1000 and 5000, so 250 gives 2 stars and 5000 or more gives 5.
            if (category == RoomCategory.PublicRoom)
                starCount = 5;
            else if(RoomInfo.RankingScore < 50)
                starCount = 0;
            else if (RoomInfo.RankingScore < 100)
                starCount = 1;
            else if (RoomInfo.RankingScore < 300)
                starCount = 2;
            else if (RoomInfo.RankingScore < 1000)
                starCount = 3;
            else if (RoomInfo.RankingScore < 5000)
                starCount = 4;
            else
                starCount = 5;

            // The first starCount star objects are shown and the rest hidden.
            for (int i = 0; i < StarList.Count; i++)
                StarList[i].SetActive(i < starCount);

            var urlPath = "";
            ItemBtn.ToolTipText = "";
            // Friend rooms use the owner's picture and an owned-by tooltip, but only if the owner
            // is found among friends. Other categories use the map image, or the preview image
            // when there is no map.
            if (category == RoomCategory.FriendRoom)
            {
                var owner = Session.FindFriendById(RoomInfo.OwnerID);
                if(owner != null)
                {
                    urlPath = owner.PictureURL;
                    ItemBtn.ToolTipText = Translation.Get("GeneralOwnedBy", owner.Name);
                }
            }
            else
            {
                urlPath = roomInfo.MapPath;
                // revert to preview if mappath not set
                if (string.IsNullOrEmpty(urlPath))
                    if (!string.IsNullOrEmpty(roomInfo.PreviewPath))
                        urlPath = roomInfo.PreviewPath;
            }
            // The reduced performance preset hides thumbnails. Otherwise an empty path shows a
            // bundled placeholder.
            if (!PlatformChecks.UsesReducedPerformancePreset())
            {
                ButtonImg.gameObject.SetActive(true);
                if (!string.IsNullOrEmpty(urlPath))
                    ButtonImg.texture = AssetLoader.LoadCachedTexture(urlPath, false, false);
                else
                    ButtonImg.texture = AssetLoader.LoadResourceTexture("Interface/MissingProfile");
            }
            else
            {
                ButtonImg.texture = null;
                ButtonImg.gameObject.SetActive(false);
            }

            // Uses the same check as EnterBtnOnClick, so locked large regions show the desktop
            // label.
            EnterButtonTxt.text = PlatformChecks.IsFeatureLocked() && RoomInfo.Memory > 512 ? Translation.Get("ButtonDesktop") : Translation.Get("ButtonEnter");
        }

        // Runs even when roomInfo is null, so a reused row is always re-enabled and shown.
        ItemBtn.interactable = true;
        gameObject.SetActive(true);
        // Scaled by CanvasScaleFactor; DisplayRooms divides the total back.
        return Height * UIManager.CanvasScaleFactor;
    }

    /// <summary>
    /// Shifts the row down by height in world units from where it stands, which is the template's
    /// position for new rows.
    /// </summary>
    public void MoveRoomItem(float height)
    {
        ItemRect.position = new Vector3(ItemRect.position.x,
            ItemRect.position.y - height,
            ItemRect.position.z);
    }
    public void Dispose()
    {
        UnityEngine.Object.DestroyObject(gameObject);
    }

}
