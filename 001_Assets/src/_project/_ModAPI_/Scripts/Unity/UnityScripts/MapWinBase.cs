/*
 * Drives the region map window. It lists rooms of a chosen category in a scrolling column, filters
 * them by search text, and shows the selected room's map image, landmarks and profile. Show picks
 * the category, then either draws a cached list through DisplayRooms or fetches it through
 * LoadRooms, whose callback draws it when data arrives. Row objects and landmark markers are
 * pooled: existing ones are reinitialised, and only the surplus is instantiated or hidden.
 * Selecting a row starts two asynchronous loads, the map texture and the region profile, and each
 * callback checks that its room is still selected before updating the UI.
 */
using System;
using System.Collections.Generic;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class MapWinBaseInternal : MonoBehaviour 
{
    public const bool DisabledItemBtn = false;

    public RectTransform MapWinRect;
    public InputField SearchInput;
    public Scrollbar RoomsScrollbar;
    /// <summary>
    /// Indexed by the integer value of RoomCategory. Show disables the button whose index equals
    /// the current category.
    /// </summary>
    public List<Button> CategoryButtons;
    public RectTransform RoomsContentRect;
    /// <summary>
    /// Template row cloned by AddRoomItem. Each clone is parented beside it.
    /// </summary>
    public GameObject OriginalRoomObj;
    public RawImage MapImg;
    public Text MapRegionName;
    public Text MapRegionDescription;
    public Text MapRegionVisitors;
    public Image MapBrand;
    public List<MapIcon> MapIcons;
    /// <summary>
    /// Template marker cloned by SetMapTexture when the marker pool is too small.
    /// </summary>
    public GameObject LandmarkObj;

    public RoomCategory CurrentCategory { get; private set; }

    /// <summary>
    /// Pool of row components in display order. Rows beyond the current filtered count are hidden,
    /// not destroyed.
    /// </summary>
    private readonly List<RoomItemBaseInternal> _roomItems = new List<RoomItemBaseInternal>();
    /// <summary>
    /// Static, so fetched lists are shared by all instances and survive Hide. A category present
    /// here is redrawn without a new request until its entry is removed, as the private-room
    /// handlers do.
    /// </summary>
    private static readonly Dictionary<RoomCategory, PublicRegions> _roomLists = new Dictionary<RoomCategory, PublicRegions>();
    private RoomItemBaseInternal _currentSelectedRoom;
    /// <summary>
    /// Built in Awake from MapIcons. A landmark whose Type has no entry gets a hidden marker.
    /// </summary>
    private Dictionary<LandmarkType, MapIcon> _mapIconDict = new Dictionary<LandmarkType, MapIcon>();
    /// <summary>
    /// ID of the region whose profile was last requested. LoadRegionProfile uses it to drop replies
    /// for earlier selections.
    /// </summary>
    private int _lastSelectedID;
    private List<Image> _landMarks = new List<Image>();

    /// <summary>
    /// Initialize Map GUI
    /// </summary>
    public void Init()
    {

    }

    /// <summary>
    /// Show Map GUI
    /// </summary>
    public void Show(RoomCategory category = RoomCategory.PublicRoom)
    {
        // step records how far Show got. The error message reports it as M-EP plus the number,
        // e.g. M-EP5 when LoadRooms threw.
        var step = 1;
        try
        {
            step = 2;
            CurrentCategory = category;
            for (var i = 0; i < CategoryButtons.Count; i++)
            {
                // The current category's button is disabled only while the search box is blank.
                // With search text, every category button stays clickable.
                if (string.IsNullOrEmpty(SearchInput.text.Trim()) && i == (int)CurrentCategory)
                {
                    CategoryButtons[i].interactable = false;
                }
                else
                {
                    CategoryButtons[i].interactable = true;
                }
            }

            step = 3;
            // A cached list draws at once. Otherwise DisplayRooms runs later from the LoadRooms
            // callback, and rows from the previous display stay visible until then.
            if (_roomLists.ContainsKey(CurrentCategory))
            {
                step = 4;
                DisplayRooms();
            }
            else
            {
                step = 5;
                LoadRooms(CurrentCategory);
            }

            step = 6;
            // The main UI is hidden before this window is activated, and Hide reverses both steps.
            UIManager.MainUI.Hide();

            step = 7;
            gameObject.SetActive(true);
        }
        catch (Exception exception)
        {
            CallbackHelpers.DisplayMessage("An unknown error ocurred while trying to open the map (M-EP" + step + ")\n" + exception, "OK", null, null, null);
        }
    }

    /// <summary>
    /// Hide Map GUI
    /// </summary>
    public void Hide()
    {
        // Clearing the search means the next Show starts unfiltered.
        SearchInput.text = "";
        gameObject.SetActive(false);
        UIManager.MainUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Display rooms owned by Teldevik or friends
    /// </summary>
    public void DisplayRooms()
    {

        // Releases the old selection before rows are refilled, because that row object may now
        // hold a different room.
        if (_currentSelectedRoom != null)
        {
            _currentSelectedRoom.ItemBtn.interactable = true;
            _currentSelectedRoom = null;
        }

        // Requires an entry for CurrentCategory in _roomLists. Callers reach this only after a
        // ContainsKey check, or from the LoadRooms callback that stores it.
        var obtainedRooms = _roomLists[CurrentCategory];
        float itemHeight = 0;
        int index = 0;
        // Case-insensitive substring filter. An empty keyword lets every room through.
        string keyword = SearchInput.text.Trim().ToLower();
        for (var i = 0; i < obtainedRooms.Count; i++)
        {
            if (string.IsNullOrEmpty(keyword) || obtainedRooms[i].Name.ToLower().Contains(keyword))
            {
                // Pooled rows are reused first, and new ones are instantiated only when matches
                // outnumber the pool. New rows are offset by the running height so they stack
                // below the rest.
                if (index < _roomItems.Count)
                {
                    itemHeight += _roomItems[index].Init(obtainedRooms[i], CurrentCategory);
                }
                else
                {
                    itemHeight += AddRoomItem(obtainedRooms[i], itemHeight);
                }
                index++;
            }
        }
        // Hides leftover pooled rows: with 8 pooled rows and 3 matches, rows 3 to 7 become
        // inactive.
        while (index < _roomItems.Count)
        {
            _roomItems[index].gameObject.SetActive(false);
            index++;
        }

        // When anything matched, the first row is selected, which also loads its map and profile.
        if (_roomItems.Count > 0 && _roomItems[0].gameObject.activeSelf)
            RoomSelected(_roomItems[0]);

        // itemHeight sums values that Init already multiplied by CanvasScaleFactor, so dividing
        // restores canvas units. For example, 5 rows of 60 at factor 1.5 sum to 450, and the
        // content height is 300.
        RoomsContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight / UIManager.CanvasScaleFactor);
        RoomsScrollbar.value = 1;
    }

    /// <summary>
    /// Load rooms owned by Teldevik or friends
    /// </summary>
    /// <param name="category"></param>
    public void LoadRooms(RoomCategory category)
    {
        // The reply is cached under the category passed in. It is drawn only if the user has not
        // switched category meanwhile, and the current search text goes with the request.
        AppBootstrap.GetPublicRegions(delegate (PublicRegions regions)
            {
                _roomLists[category] = regions;
                if (CurrentCategory == category)
                {
                    DisplayRooms();
                }
            }, category.ToString(), SearchInput.text);
    }

    #region OnClick Methods
    /// <summary>
    /// Clicking the already active category does nothing. Otherwise the search is cleared before
    /// switching.
    /// </summary>
    public void PublicRoomBtn_OnClick()
    {
        if (CurrentCategory != RoomCategory.PublicRoom)
        {
            SearchInput.text = "";
            Show(RoomCategory.PublicRoom);
        }
    }

    public void FriendRoomBtn_OnClick()
    {
        if (CurrentCategory != RoomCategory.FriendRoom)
        {
            SearchInput.text = "";
            Show(RoomCategory.FriendRoom);
        }
    }

    /// <summary>
    /// Private rooms are never served from the cache. Removing the entry forces Show to call
    /// LoadRooms, even when this category is already active.
    /// </summary>
    public void PrivateRoomBtn_OnClick()
    {
        SearchInput.text = "";
        // always get new list
        if (_roomLists.ContainsKey(RoomCategory.PrivateRoom))
        {
            _roomLists.Remove(RoomCategory.PrivateRoom);
        }

        Show(RoomCategory.PrivateRoom);
    }

    /// <summary>
    /// Search button callback for SWGUI
    /// </summary>
    public void SearchBtn_Onclick()
    {
        // Dictionary.Remove on a missing key just returns false. The private list is then reloaded
        // with the current SearchInput text sent along.
        _roomLists.Remove(RoomCategory.PrivateRoom);
        Show(RoomCategory.PrivateRoom);
    }

    /// <summary>
    /// Enter room
    /// </summary>
    /// <param name="backgroundid"></param>
    /// <param name="regionid"></param>
    public void EnderRoom(int backgroundid, int regionid = 0)
    {
        // Hide also restores the main UI, and only then does WorldManager portal to the region.
        Hide();
        WorldManager.Portal(backgroundid, regionid, false);
    }
    #endregion

    #region Manager Methods
    /// <summary>
    /// Item room clicked
    /// </summary>
    /// <param name="room"></param>
    public void RoomSelected(RoomItemBaseInternal room)
    {
        // Exactly one row is non-interactable at a time, marking the selection.
        if (_currentSelectedRoom != null)
        {
            _currentSelectedRoom.ItemBtn.interactable = true;
        }
        _currentSelectedRoom = room;
        _currentSelectedRoom.ItemBtn.interactable = false;

        // hide previous map
        MapImg.gameObject.SetActive(false);

        var regionInfo = room.RoomInfo;
        var mapUrl = regionInfo.MapPath;
        // Falls back to PreviewPath when MapPath is empty. If both are empty, no texture is
        // requested.
        if (string.IsNullOrEmpty(mapUrl))
            if(!string.IsNullOrEmpty(regionInfo.PreviewPath)) mapUrl = regionInfo.PreviewPath;

        // Details are reset and the profile is requested before the texture load starts.
        SetMapDetails(room.RoomInfo);

        if (!string.IsNullOrEmpty(mapUrl))
        {
            AssetLoader.TryLoadCachedTexture(mapUrl, (texture2D) =>
            {
                // only if the same room is selected
                if (_currentSelectedRoom == room)
                {
                    // The texture may arrive after another row was clicked. A reply for a room
                    // that is no longer selected is dropped.
                    SetMapTexture(texture2D, regionInfo.Landmarks);
                }
            }, false, true, true);
        }
        else
        {
            // Even with no image, SetMapTexture runs so the previous room's markers get hidden.
            SetMapTexture(null, regionInfo.Landmarks);
        }
    }

    private void SetMapDetails(PublicRegion region)
    {
        _lastSelectedID = region.ID;

        // This placeholder stays until LoadRegionProfile receives a reply for the same ID.
        MapRegionDescription.text = "Please wait...";
        MapRegionName.text = region.Name;
        MapRegionVisitors.text = "";
        MapBrand.sprite = null;
        MapBrand.enabled = false;

        AppBootstrap.GetRegionProfile(_lastSelectedID, LoadRegionProfile);
    }

    private void LoadRegionProfile(RoomProfile roomProfile)
    {
        // Replies for any earlier selection are ignored.
        if (_lastSelectedID == roomProfile.RoomId)
        {
            var visitorStr = "";
            if (roomProfile.Members.Count > 0)
            {
                foreach (var member in roomProfile.Members)
                {
                    // If several members are owners, the last one in the list supplies the
                    // owned-by line.
                    if (member.Role == MemberRole.Owner)
                        visitorStr = Translation.Get("GeneralOwnedBy", member.Name) + "\n";
                }
            }

            MapRegionDescription.text = visitorStr + roomProfile.Description;
            // N0 adds group separators, e.g. 12345 shows as 12,345 in an English culture. The size
            // line is added only for a positive FileSize.
            MapRegionVisitors.text = roomProfile.Visits.ToString("N0") + " visitors" +
                ((roomProfile.FileSize <= 0) ? "" : "\n< " + roomProfile.FileSize.ToString() + "MB");

            if (!string.IsNullOrEmpty(roomProfile.Icon))
            {
                var iconPath = AppBootstrap.MakeAbsoluteApiUri(roomProfile.Icon);
                AssetLoader.TryLoadCachedTexture(iconPath,
                (tex) =>
                {
                    // The sprite covers the whole texture, with its pivot at the centre.
                    MapBrand.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    MapBrand.enabled = true;
                }, false, true, true);
            }
        }
    }

    /// <summary>
    /// Shows the map and places one marker per landmark, reusing images from _landMarks. boundWidth
    /// and boundHeight give the size the map spans, and 0 means the texture's own pixel size.
    /// </summary>
    private void SetMapTexture(Texture texture, Landmark[] landmarks, float boundWidth = 0.0f, float boundHeight = 0.0f)
    {
        int i = 0;

        if (texture != null)
        {
            MapImg.texture = texture;
            MapImg.gameObject.SetActive(true);
            // Scale normalize map texture size
            MapImg.rectTransform.localScale = Vector3.one;
            MapImg.rectTransform.offsetMin = Vector2.zero;
            MapImg.rectTransform.offsetMax = Vector2.zero;

            if (landmarks != null && landmarks.Length > 0)
            {
                // 0 is unknown type, use texture size as the original size, so the scale is 1
                boundWidth = boundWidth > 0 ? boundWidth : texture.width;
                boundHeight = boundHeight > 0 ? boundHeight : texture.height;

                float scale = 1.0f;
                // Scale only shrinks: a texture no larger than the panel keeps scale 1.
                if (texture.width > MapImg.rectTransform.rect.width || texture.height > MapImg.rectTransform.rect.height)
                {
                    scale = Mathf.Min(MapImg.rectTransform.rect.width / texture.width, MapImg.rectTransform.rect.height / texture.height);
                }

                // shrink the map to fit the image panel and record the scale factors
                MapImg.rectTransform.localScale = new Vector3(texture.width * scale / MapImg.rectTransform.rect.width, texture.height * scale / MapImg.rectTransform.rect.height, 1);

                // Example: a 1024x512 texture in a 400x300 panel gives scale 0.390625 and
                // localScale (1, 0.667). With default bounds, scaleX and scaleZ are both 0.390625.
                float scaleX = texture.width * scale / boundWidth;
                float scaleZ = texture.height * scale / boundHeight;

                foreach (var landmark in landmarks)
                {
                    // map position is datum
                    var posX = MapImg.transform.position.x - landmark.Position.x * scaleX;
                    var posZ = landmark.Position.z * scaleZ;
                    var pos = new Vector2(posX, posZ - MapImg.transform.position.y);

                    // Pooled markers are moved and reassigned. The sprite changes only when the
                    // landmark type has an icon; otherwise the marker is hidden.
                    if (i < _landMarks.Count)
                    {
                        _landMarks[i].transform.localPosition = pos;
                        if (_mapIconDict.ContainsKey(landmark.Type))
                        {
                            _landMarks[i].gameObject.SetActive(true);
                            _landMarks[i].sprite = _mapIconDict[landmark.Type].Icon;
                        }
                        else
                        {
                            _landMarks[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // New markers are cloned under LandmarkObj's parent. They are added to the
                        // pool even when hidden, so pool indices stay aligned with the landmarks
                        // array.
                        var landmarkObj = Instantiate(LandmarkObj);
                        landmarkObj.transform.SetParent(LandmarkObj.transform.parent, false);
                        landmarkObj.transform.localPosition = pos;
                        var landMarkImage = landmarkObj.GetComponent<Image>();

                        if (_mapIconDict.ContainsKey(landmark.Type))
                        {
                            if (landMarkImage != null)
                            {
                                if (_mapIconDict[landmark.Type] != null)
                                {
                                    landMarkImage.sprite = _mapIconDict[landmark.Type].Icon;
                                }
                            }
                        }
                        else
                        {
                            landMarkImage.gameObject.SetActive(false);
                        }

                        _landMarks.Add(landMarkImage);

                        landmarkObj.SetActive(true);
                    }
                    i++;
                }
            }
        }
        else
        {
            MapImg.gameObject.SetActive(false);
            Debug.LogWarning("MapWin:SetMapTexture - region map image is not available.");
        }

        // Hides markers beyond the last landmark used. With no texture or no landmarks, i is still
        // 0, so every marker is hidden.
        while (i < _landMarks.Count)
        {
            _landMarks[i].gameObject.SetActive(false);
            i++;
        }
    }

    /// <summary>
    /// Add room item to scroll box
    /// </summary>
    /// <param name="room"></param>
    /// <param name="totalHeight"></param>
    /// <returns></returns>
    private float AddRoomItem(PublicRegion room, float totalHeight = 0)
    {
        float height = 0;
        // The clone starts at the template's position and is then moved down by totalHeight.
        // Without a RoomItemBaseInternal it is not pooled and adds 0 height.
        GameObject roomItem = Instantiate(OriginalRoomObj);
        roomItem.transform.SetParent(OriginalRoomObj.transform.parent, false);
        roomItem.transform.position = OriginalRoomObj.transform.position;
        var roomItemBase = roomItem.GetComponent<RoomItemBaseInternal>();
        if (roomItemBase != null)
        {
            height = roomItemBase.Init(room, CurrentCategory);
            _roomItems.Add(roomItemBase);
            // move contents in scroll
            roomItemBase.MoveRoomItem(totalHeight);
        }

        return height;
    }

    #endregion

    #region Unity Methods
    /// <summary>
    /// Builds the type-to-icon lookup. If MapIcons repeats a Type, the later entry overwrites the
    /// earlier one.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < MapIcons.Count; i++)
        {
            if (_mapIconDict.ContainsKey(MapIcons[i].Type))
            {
                _mapIconDict[MapIcons[i].Type] = MapIcons[i];
            }
            else
            {
                _mapIconDict.Add(MapIcons[i].Type, MapIcons[i]);
            }
        }
    }
    #endregion
}
