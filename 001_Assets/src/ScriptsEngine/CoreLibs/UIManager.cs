/*
 * Keeps the client's UI windows behind static properties of one UIManager that persists across
 * scene loads, plus two auction widgets that use them. Awake stores the instance in _self. Each
 * window property then builds its prefab the first time it is read through InitWindow, which
 * parents it, translates its labels and leaves it inactive, so Awake must run before any window
 * property is read. Update turns keyboard shortcuts into main UI calls once the HUD exists.
 * AddAuctionWinBaseInternal checks and posts a new auction, and AuctionItemBaseInternal shows one
 * listing, places bids and counts down its time.
 */
using System;
using System.Collections.Generic;
using App;
using ValviVik.Teldevik;
using ValviVik.Teldevik.NewUI;
using ValviVik.Teldevik.NewUI.Extend;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;

/// <summary>
/// An empty AddComponentMenu path keeps this component out of the Unity Add Component menu; the two
/// auction classes below use the same attribute.
/// </summary>
[AddComponentMenu("")]
public class UIManager : MonoBehaviour
{
    // Non-interface members
    public static float CanvasScaleFactor = 1f;

    // Unity interface components
    public CanvasScaler CanvasScaler;  // We access the Canvas scalar to modify it for set Resolution screens
    /// <summary>
    /// InitWindow parents windows built with resize set to true under this object; all others go
    /// directly under the manager's own transform.
    /// </summary>
    public GameObject FullScreenFitter;
    /// <summary>
    /// A matching static property instantiates each prefab below while its cached field is null; a
    /// null prefab makes InitWindow log an error and return null, so the next read tries again.
    /// </summary>
    public GameObject MainUIPrefab;
    public GameObject PlayerWinPrefab;
    public GameObject InworldShopWinPrefab;
    public GameObject RoomEditorWinPrefab;
    public GameObject AbuseWinPrefab;
    public GameObject FriendsWinPrefab;
    public GameObject QuestsWinPrefab;
    public GameObject InventoryWinPrefab;
    public GameObject CustomizationWinPrefab;
    public GameObject MailWinPrefab;
    public GameObject MapWinPrefab;
    public GameObject OutfitWinPrefab;
    public GameObject ShopWinPrefab;
    public GameObject DownloadWinPrefab;
    public GameObject PaymentWinPrefab;
    public GameObject SettingWinPrefab;
    public GameObject AuctionWinPrefab;
    public GameObject JukeboxWinPrefab;
    public GameObject PhotoWinPrefab;
    public GameObject HelpWinPrefab;
    public GameObject ColorPickerWinPrefab;

    /// <summary>
    /// LoginUIPrefab and LoginUIMiniPrefab are alternatives, and the LoginUI property instantiates
    /// only one of them.
    /// </summary>
    public GameObject LoginUIPrefab;
    public GameObject LoginUIMiniPrefab;
    public GameObject UpgradeAccountWinPrefab;
    public GameObject AvatarWinPrefab;
    public GameObject QuestUIPrefab;
    public GameObject NoticeWinPrefab;
    public GameObject RoomInfoWinPrefab;
    public GameObject UserRoomsWinPrefab;
    public GameObject ExitWinPrefab;
    public GameObject LiveDriverWinPrefab;
    public GameObject CharityWinPrefab;
    public GameObject BundleWinPrefab;

    // Static variables

    private static UIManager _self;

    /// <summary>
    /// Toggle state for Ctrl+E. Only that handler in Update flips it, so it counts key presses
    /// rather than following the map window's own visibility.
    /// </summary>
    private static bool _showMapWin = false;
    /// <summary>
    /// Toggle state for F12; only that handler in Update flips it.
    /// </summary>
    private static bool _showProfileWin = false;

    /// <summary>
    /// Set once the MainUI getter has built and initialised the HUD; nothing in this class clears
    /// it.
    /// </summary>
    public static bool MainUILoaded = false;

    /// <summary>
    /// Update returns early while this is null, so no shortcut works until MainUI has been read at
    /// least once.
    /// </summary>
    private static MainUIBaseInternal _mainUI = null;
    /// <summary>
    /// Set before the HUD is built and never cleared here, so the build branch of MainUI runs at
    /// most once; a nested read while InitWindow is still running returns null rather than building
    /// a second copy.
    /// </summary>
    private static bool _isLoadingMainUI = false;
    /// <summary>
    /// Cached window instances, one per prefab field. Each stays null until its property is first
    /// read and is reused after that.
    /// </summary>
    private static PlayerWinBaseInternal _playerWin = null;
    private static InworldShopWinBaseInternal _inworldShopWin = null;
    private static LiveRoomWindow _roomEditorWin = null;
    private static AbuseWinBaseInternal _abuseWin = null;
    private static FriendsWinBaseInternal _friendsWin = null;
    private static QuestsWinBaseInternal _questsWin = null;
    private static InventoryWinBaseInternal _inventoryWin = null;
    private static CustomisationWinBaseInternal _customizationWin = null;
    private static MailWinBaseInternal _mailWin = null;
    private static MapWinBaseInternal _mapWin = null;
    private static OutfitWinBaseInternal _outfitWin = null;
    private static ShopWinBaseInternal _shopWin = null;
    private static DownloadWinBaseInternal _downloadWin = null;
    private static PaymentWinBaseInternal _paymentWin = null;
    private static SettingWinBaseInternal _settingWin = null;
    private static AuctionWinBaseInternal _auctionWin = null;
    private static JukeboxWinBaseInternal _jukeboxWin = null;
    private static ScreenshotWinBaseInternal _photoWin = null;
    private static HelpWinBaseInternal _helpWin = null;
    private static ColorPickerWinBaseInternal _colorPickerWin = null;

    private static LoginUIBaseInternal _loginUI = null;
    private static UpgradeAccountWinBaseInternal _upgradeAccountWin = null;
    private static AvatarWinBaseInternal _avatarWin = null;
    private static QuestUIBaseInternal _questUI = null;
    private static NoticeWinBaseInternal _noticeWin = null;
    private static RoomInfoWinBaseInternal _roomInfoWin = null;
    private static UserRoomsWinBaseInternal _userRoomsWin = null;
    private static ExitWinBaseInternal _exitWin = null;
    private static LiveDriverWinBaseInternal _liveDriverWin = null;
    private static CharityWinBaseInternal _charityWin = null;
    private static BundleWinBaseInternal _bundleWin = null;


    /// <summary>
    /// Builds the HUD on first read under FullScreenFitter, hides it, runs Init and sets
    /// MainUILoaded. Inside the editor it also shows the HUD with all five flags true; elsewhere it
    /// stays hidden after this getter.
    /// </summary>
    public static MainUIBaseInternal MainUI
    {
        get
        {
            if (_mainUI == null)
            {

                if (!_isLoadingMainUI)
                {
                    _isLoadingMainUI = true;
                    _mainUI = InitWindow<MainUIBaseInternal>(_mainUI, _self.MainUIPrefab, true);
                    _mainUI.Hide();
                    _mainUI.Init();
                    MainUILoaded = true;

                    if (Application.isEditor)
                    {
                        _mainUI.Show(true, true, true, true, true); //Will call the defaults
                    }
                }
            }
            return _mainUI;
        }
    }

    /// <summary>
    /// InitWindow runs on every read, but it hands back a non-null cached instance untouched, so a
    /// new prefab copy is made only while _playerWin is null.
    /// </summary>
    public static PlayerWinBaseInternal PlayerWin { get { _playerWin = InitWindow<PlayerWinBaseInternal>(_playerWin, _self.PlayerWinPrefab); return _playerWin; } }
    /// <summary>
    /// Properties with their own null check call Init only right after the window is created.
    /// Properties without that check, such as PlayerWin, rely on the null check inside InitWindow.
    /// </summary>
    public static InworldShopWinBaseInternal InworldShopWin { get { if (_inworldShopWin == null) { _inworldShopWin = InitWindow<InworldShopWinBaseInternal>(_inworldShopWin, _self.InworldShopWinPrefab, true); _inworldShopWin.Init(); } return _inworldShopWin; } }
    public static LiveRoomWindow RoomEditorWin { get { _roomEditorWin = InitWindow<LiveRoomWindow>(_roomEditorWin, _self.RoomEditorWinPrefab); return _roomEditorWin; } }
    public static AbuseWinBaseInternal AbuseWin { get { _abuseWin = InitWindow<AbuseWinBaseInternal>(_abuseWin, _self.AbuseWinPrefab); return _abuseWin; } }
    public static FriendsWinBaseInternal FriendsWin { get { if (_friendsWin == null) { _friendsWin = InitWindow<FriendsWinBaseInternal>(_friendsWin, _self.FriendsWinPrefab); _friendsWin.Init(); } return _friendsWin; } }
    public static QuestsWinBaseInternal QuestsWin { get { _questsWin = InitWindow<QuestsWinBaseInternal>(_questsWin, _self.QuestsWinPrefab); return _questsWin; } }
    public static InventoryWinBaseInternal InventoryWin { get { if (_inventoryWin == null) { _inventoryWin = InitWindow<InventoryWinBaseInternal>(_inventoryWin, _self.InventoryWinPrefab); _inventoryWin.Init(); } return _inventoryWin; } }
    /// <summary>
    /// Init runs on every read of this property, not only after creation, because there is no outer
    /// null check.
    /// </summary>
    public static CustomisationWinBaseInternal CustomizationWin { get { _customizationWin = InitWindow<CustomisationWinBaseInternal>(_customizationWin, _self.CustomizationWinPrefab, true); _customizationWin.Init(); return _customizationWin; } }
    public static MailWinBaseInternal MailWin { get { _mailWin = InitWindow<MailWinBaseInternal>(_mailWin, _self.MailWinPrefab); return _mailWin; } }
    public static MapWinBaseInternal MapWin { get { if (_mapWin == null) { _mapWin = InitWindow<MapWinBaseInternal>(_mapWin, _self.MapWinPrefab, true); _mapWin.Init(); } return _mapWin; } }
    public static OutfitWinBaseInternal OutfitWin { get { if (_outfitWin == null) { _outfitWin = InitWindow<OutfitWinBaseInternal>(_outfitWin, _self.OutfitWinPrefab, true); _outfitWin.Init(); } return _outfitWin; } }
    public static ShopWinBaseInternal ShopWin { get { if (_shopWin == null) { _shopWin = InitWindow<ShopWinBaseInternal>(_shopWin, _self.ShopWinPrefab, true); _shopWin.Init(); } return _shopWin; } }
    public static DownloadWinBaseInternal DownloadWin { get { _downloadWin = InitWindow<DownloadWinBaseInternal>(_downloadWin, _self.DownloadWinPrefab); return _downloadWin; } }
    public static PaymentWinBaseInternal PaymentWin { get { _paymentWin = InitWindow<PaymentWinBaseInternal>(_paymentWin, _self.PaymentWinPrefab); return _paymentWin; } }
    public static SettingWinBaseInternal SettingWin { get { _settingWin = InitWindow<SettingWinBaseInternal>(_settingWin, _self.SettingWinPrefab); return _settingWin; } }
    public static AuctionWinBaseInternal AuctionWin { get { _auctionWin = InitWindow<AuctionWinBaseInternal>(_auctionWin, _self.AuctionWinPrefab); return _auctionWin; } }
    /// <summary>
    /// Returns null instead of throwing when Awake has not set _self yet; PhotoWin and HelpWin use
    /// the same guard.
    /// </summary>
    public static JukeboxWinBaseInternal JukeboxWin { get { if (_self != null) { if (_jukeboxWin == null) { _jukeboxWin = InitWindow<JukeboxWinBaseInternal>(_jukeboxWin, _self.JukeboxWinPrefab, true); _jukeboxWin.Init(); } } return _jukeboxWin; } }
    public static ScreenshotWinBaseInternal PhotoWin { get { if (_self != null) { if (_photoWin == null) { _photoWin = InitWindow<ScreenshotWinBaseInternal>(_photoWin, _self.PhotoWinPrefab, true); } } return _photoWin; } }
    public static HelpWinBaseInternal HelpWin { get { if (_self != null) { _helpWin = InitWindow<HelpWinBaseInternal>(_helpWin, _self.HelpWinPrefab); } return _helpWin; } }
    public static ColorPickerWinBaseInternal ColorPickerWin { get { if (_colorPickerWin == null) { _colorPickerWin = InitWindow<ColorPickerWinBaseInternal>(_colorPickerWin, _self.ColorPickerWinPrefab, true); } return _colorPickerWin; } }

    /// <summary>
    /// Chooses the prefab once, on the first read. The mini login UI is used when the platform
    /// feature lock is on, or in the editor with OpenVR disabled; otherwise the full one. Later
    /// reads return the cached window even if those conditions change.
    /// </summary>
    public static LoginUIBaseInternal LoginUI
    {
        get
        {
            if (_loginUI == null)
            {
                if (PlatformChecks.IsFeatureLocked() || (Application.isEditor && !GlobalSettings.EnabledOpenVR))
                {
                    _loginUI = InitWindow<LoginUIBaseInternal>(_loginUI, _self.LoginUIMiniPrefab);
                }
                else
                {
                    _loginUI = InitWindow<LoginUIBaseInternal>(_loginUI, _self.LoginUIPrefab);
                }
            }
            return _loginUI;
        }
    }

    public static UpgradeAccountWinBaseInternal UpgradeAccountWin { get { if (_upgradeAccountWin == null) { _upgradeAccountWin = InitWindow<UpgradeAccountWinBaseInternal>(_upgradeAccountWin, _self.UpgradeAccountWinPrefab); } return _upgradeAccountWin; } }
	public static AvatarWinBaseInternal AvatarWin { get { if (_avatarWin == null) { _avatarWin = InitWindow<AvatarWinBaseInternal>(_avatarWin, _self.AvatarWinPrefab, true); _avatarWin.Init(); } return _avatarWin; } }
    /// <summary>
    /// Turns the quest UI on right after creation, undoing the SetActive(false) that InitWindow
    /// ends with.
    /// </summary>
    public static QuestUIBaseInternal QuestUI { get { if (_questUI == null) { _questUI = InitWindow<QuestUIBaseInternal>(_questUI, _self.QuestUIPrefab, true); _questUI.gameObject.SetActive(true); } return _questUI; } }
    public static NoticeWinBaseInternal NoticeWin { get { if (_noticeWin == null) { _noticeWin = InitWindow<NoticeWinBaseInternal>(_noticeWin, _self.NoticeWinPrefab, true); _noticeWin.Init(); } return _noticeWin; } }
    public static RoomInfoWinBaseInternal RoomInfoWin { get { if (_roomInfoWin == null) { _roomInfoWin = InitWindow<RoomInfoWinBaseInternal>(_roomInfoWin, _self.RoomInfoWinPrefab); } return _roomInfoWin; } }
    public static UserRoomsWinBaseInternal UserRoomsWin { get { if (_userRoomsWin == null) { _userRoomsWin = InitWindow<UserRoomsWinBaseInternal>(_userRoomsWin, _self.UserRoomsWinPrefab); } return _userRoomsWin; } }
    public static ExitWinBaseInternal ExitWin { get { if (_exitWin == null) { _exitWin = InitWindow<ExitWinBaseInternal>(_exitWin, _self.ExitWinPrefab); } return _exitWin; } }
    public static LiveDriverWinBaseInternal LiveDriverWin { get { if (_liveDriverWin == null) { _liveDriverWin = InitWindow<LiveDriverWinBaseInternal>(_liveDriverWin, _self.LiveDriverWinPrefab); } return _liveDriverWin; } }
    public static CharityWinBaseInternal CharityWin { get { if (_charityWin == null) { _charityWin = InitWindow<CharityWinBaseInternal>(_charityWin, _self.CharityWinPrefab); } return _charityWin; } }
    public static BundleWinBaseInternal BundleWin { get { if (_bundleWin == null) { _bundleWin = InitWindow<BundleWinBaseInternal>(_bundleWin, _self.BundleWinPrefab); } return _bundleWin; } }
    /// <summary>
    /// Returns the same object as _self; InitWindow reads FullScreenFitter through it.
    /// </summary>
    public static UIManager Instance { get { return _self; } }

    /// <summary>
    /// Show and Hide toggle the manager's own GameObject, which carries the windows InitWindow
    /// parented directly under it. Both throw if Awake has not set _self yet.
    /// </summary>
    public static void Show()
    {
        _self.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        _self.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing when no ConfirmWinBaseInternal instance exists, even for the single-button
    /// case. With no cancel label and no cancel callback it shows an info window; otherwise a
    /// two-button confirm window. Example: OpenPopup("Quit?", "Yes", quit) opens the info window,
    /// and adding cancelButton "No" switches to the confirm window.
    /// </summary>
    public static void OpenPopup(string message, string okButton = "", Action okClick = null, string cancelButton = "", Action cancelClick = null)
    {
        if (ConfirmWinBaseInternal.Instance != null)
        {
            if (String.IsNullOrEmpty(cancelButton) && cancelClick == null)
            {
                InfoWinBaseInternal.Show(message, "", okButton, okClick);
                return;
            }
            ConfirmWinBaseInternal.Instance.Show(okClick, cancelClick, "", message, okButton, cancelButton, "", 0, 0, "");
        }
    }

    public static void SetFullBounds(GameObject g)
    {
        var rect = g.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Turns a 0..1 setting into a canvas scale factor. Mathf.Lerp maps it onto 0.5..4, rounds it
    /// to one decimal and caps it by screen width / 1000; it is forced to 1 with OpenVR. Example:
    /// value 0.6 gives 2.6, and a 1920-pixel screen caps that at round(19.2)/10 = 1.9.
    /// </summary>
    public static void SetCanvasScaler(float value)
    {
        // Runs before the _self check, so it happens even when the manager does not exist yet.
        ScalableCanvasBaseInternal.ApplyModifications();

        if (_self != null)
        {
            float sf = Mathf.Round(Mathf.Lerp(0.5f, 4f, value) * 10f) / 10f;
            // The test uses the unrounded width ratio, but the value stored is rounded to one
            // decimal, so a 1280-pixel screen caps at 1.3.
            if (sf > (float)Screen.width / 1000f)
                sf = Mathf.Round((float)Screen.width / 1000f * 10f) / 10f;
            if (GlobalSettings.EnabledOpenVR)
                sf = 1;
            // The static copy lets other code read the current factor without the manager; Start
            // logs it.
            CanvasScaleFactor = _self.CanvasScaler.scaleFactor = sf;
        }
    }

    /// <summary>
    /// Registers this instance for every static accessor and keeps it alive across scene loads; a
    /// second UIManager's Awake would overwrite _self.
    /// </summary>
    void Awake()
    {
        _self = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Applies the saved UI scaling setting once, when the component starts, using the CanvasScaler
    /// assigned in the inspector.
    /// </summary>
    void Start()
    {
        SetCanvasScaler(GlobalSettings.UIScalingFactor);
        Debug.Log("Resizing the UI Canvas scale to " + CanvasScaleFactor + " for screen width " + Screen.width);
    }

    /// <summary>
    /// Returns initClass unchanged when it is already set. Otherwise it instantiates prefab and
    /// parents it, raises the tooltip, takes the T component, then activates the object for
    /// InitLabelText and deactivates it. A null prefab or a prefab without T yields null plus an
    /// error log, and the caller's cache stays null.
    /// </summary>
    static T InitWindow<T>(T initClass, GameObject prefab, bool resize = false) where T : Component
    {
        if (initClass == null)
        {
            if (prefab != null)
            {
                var handle = Instantiate(prefab);
                if (handle != null)
                {
                    var win = handle.GetComponent<RectTransform>();
                    // Passing false to SetParent keeps the prefab's local anchors and offsets
                    // relative to the new parent instead of preserving its world position.
                    if (resize)
                    {
                        win.SetParent(Instance.FullScreenFitter.transform, false);
                    }
                    else
                    {
                        // Windows under the manager also get a zero local position and unit scale
                        // so they line up with the manager.
                        win.SetParent(_self.transform, false);
                        handle.transform.localPosition = Vector3.zero;
                        handle.transform.localScale = (new Vector3(1f, 1f, 1f));
                    }
                    // The tooltip is made the last sibling within its own parent, so it is drawn
                    // after, and on top of, earlier siblings.
                    ToolTipBaseInternal.Instance.transform.SetAsLastSibling(); // Hack to keep the tool tip at the top of the hierarchy.
                    initClass = handle.GetComponent<T>();
                    // GetComponentsInChildren skips inactive objects by default, so the window
                    // must be active while its labels are translated. Activating it also runs its
                    // scripts' Awake and OnEnable on the first activation.
                    handle.SetActive(true);
                    InitLabelText(handle);
                    handle.SetActive(false);
                }
            }
        }
        if (initClass == null)
        {
            Debug.LogError("Failed to initiate the window: " + typeof(T));
        }
        return initClass;
    }

    /// <summary>
    /// Passes each active Text's current content through Translation.Get and writes back the
    /// result, so the text placed in a prefab is the lookup input. Inactive children are left as
    /// they are.
    /// </summary>
    public static void InitLabelText(GameObject go)
    {
        Text[] texts = go.GetComponentsInChildren<UnityEngine.UI.Text>();
        foreach (var text in texts)
        {
            text.text = Translation.Get(text.text);
        }
    }

    /// <summary>
    /// Polls keys every frame once the HUD exists: F1 for help, F12 for the profile, Alt+arrows for
    /// chat channels while chat is shown, and Ctrl combinations for the other windows. GetKeyUp
    /// fires once on release, so holding a key does not repeat the action.
    /// </summary>
    void Update()
    {
        if (_mainUI == null) return; // no HUD yet (login, loading): no shortcuts
        // FREE KEYBOARD WINDOW SHORTCUTS GO HERE
        if (Input.GetKeyUp(KeyCode.F1))
        {
            _mainUI.HelpBtnOnClick();
        }
        if (Input.GetKeyUp(KeyCode.F12))
        {
            // _showProfileWin starts false, so the first F12 opens the profile through the HUD and
            // the next one hides it.
            if (_showProfileWin)
            {
                // Uses the cached field rather than the PlayerWin property, so this branch never
                // builds a window.
                _playerWin.Hide();
            }
            else
            {
                _mainUI.ProfileImageOnClick();
            }
            _showProfileWin = !_showProfileWin;
        }
        // Channel jumps work only while _showChatWin says chat is shown; LeftArrow passes false
        // and RightArrow passes true to ChannelJump.
        if (_showChatWin)
        {
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                if (Input.GetKeyUp(KeyCode.LeftArrow))
                {
                    _mainUI.ChatWin.ChannelJump(false);
                }
                if (Input.GetKeyUp(KeyCode.RightArrow))
                {
                    _mainUI.ChatWin.ChannelJump(true);
                }
            }
        }
        // CTRL KEY SHORTCUTS GO BELOW HERE
        if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
        {
            // _showChatWin starts true, so the first Ctrl+T hides chat and the second shows it
            // again.
            if (Input.GetKeyUp(KeyCode.T))
            {
                if (_showChatWin)
                {
                    _mainUI.ChatWin.HideChatBtnOnClick();
                }
                else
                {
                    _mainUI.ChatWin.ShowChatBtnOnClick();
                }
                _showChatWin = !_showChatWin;
            }
            if (Input.GetKeyUp(KeyCode.F))
            {
                _mainUI.FriendsBtnOnClick();
            }
            if (Input.GetKeyUp(KeyCode.E))
            {
                // Works like F12: the first Ctrl+E opens the map through the Explore button, the
                // next hides the cached _mapWin.
                if (_showMapWin)
                {
                    _mapWin.Hide();
                }
                else
                {
                    _mainUI.ExploreBtnOnClick();
                }
                _showMapWin = !_showMapWin;
            }
            // The remaining Ctrl shortcuts call one HUD handler each, the same ones as the
            // on-screen buttons, with no toggle state.
            if (Input.GetKeyUp(KeyCode.H))
            {
                _mainUI.HomeBtnOnClick();
            }
            if (Input.GetKeyUp(KeyCode.Q))
            {
                _mainUI.QuestsBtnOnClick();
            }
            if (Input.GetKeyUp(KeyCode.I))
            {
                _mainUI.InventoryBtnOnClick();
            }
            if (Input.GetKeyUp(KeyCode.O))
            {
                _mainUI.OutfitBtnOnClick();
            }
            if (Input.GetKeyUp(KeyCode.S))
            {
                _mainUI.ShopBtnOnClick();
            }
            if (Input.GetKeyUp(KeyCode.U))
            {
                _mainUI.AuctionBtnOnClick();
            }
            if (Input.GetKeyUp(KeyCode.M))
            {
                _mainUI.TopRightPanel.MailBtnOnclick();
            }
            if (Input.GetKeyUp(KeyCode.BackQuote))
            {
                _mainUI.SnapshotBtnOnClick();
            }
            if (Input.GetKeyUp(KeyCode.Slash))
            {
                _mainUI.SettingBtnOnClick();
            }
            // Ctrl+Space moves keyboard focus to the top-right search box.
            if (Input.GetKeyUp(KeyCode.Space))
            {
                _mainUI.TopRightPanel.SearchInput.ActivateInputField();
            }
        }
    }

    /// <summary>
    /// Starts true, treating chat as visible when the HUD appears; only Ctrl+T changes it.
    /// </summary>
    private static bool _showChatWin = true;
}

/// <summary>
/// Form for putting one inventory item up for auction priced in either Mios or Gold, with a listing
/// cost shown for the chosen currency and a duration of one to seven days.
/// </summary>
[AddComponentMenu("")]
public class AddAuctionWinBaseInternal : MonoBehaviour
{
    public RawImage AttachmentImg;
    public Text AttachmentNameTxt;

    public Toggle MiosToggle;
    public Toggle GoldToggle;
    public InputField PriceInput;
    public SWDropDownListBaseInternal DurationDropDown;

    public GameObject CostMiosIconObj;
    public GameObject CostGoldIconObj;
    public Text CostValueTxt;
    public Text ErrorInfoTxt;
    public Button AddAuctionBtn;

    /// <summary>
    /// The item chosen through the inventory window; null until AttachBtnOnClick's callback runs,
    /// and set back to null after a successful post.
    /// </summary>
    private PlayerInventoryItem _attachment;

    /// <summary>
    /// Clears the old error and re-enables the submit button, which AddAuctionBtnOnClick disables
    /// while a request is pending; any earlier attachment is kept.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        ErrorInfoTxt.text = "";
        AddAuctionBtn.interactable = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only when the toggle is on, showing the Mios icon and a cost of 100; when it is off
    /// nothing changes. GoldToggleOnClick does the same for Gold with 1.
    /// </summary>
    public void MiosToggleOnClick()
    {
        if (MiosToggle.isOn)
        {
            CostMiosIconObj.SetActive(true);
            CostGoldIconObj.SetActive(false);
            CostValueTxt.text = "100";
        }
    }

    public void GoldToggleOnClick()
    {
        if (GoldToggle.isOn)
        {
            CostMiosIconObj.SetActive(false);
            CostGoldIconObj.SetActive(true);
            CostValueTxt.text = "1";
        }
    }

    /// <summary>
    /// Opens the inventory window with a pick callback: the chosen item becomes the attachment, it
    /// is displayed, and the inventory window closes.
    /// </summary>
    public void AttachBtnOnClick()
    {
        UIManager.InventoryWin.Show("", inv =>
        {
            _attachment = inv;
            DisplayAttachment();
            UIManager.InventoryWin.Hide();
        }, 0, "");
    }

    /// <summary>
    /// A price that fails to parse counts as 0, so a blank field fails the minimum of 100 for Mios
    /// or 1 for Gold. The duration is sent in seconds: dropdown id 3 becomes 3 * 86400 = 259200.
    /// </summary>
    public void AddAuctionBtnOnClick()
    {
        ErrorInfoTxt.text = "";
        int price = 0;
        try
        {
            price = int.Parse(PriceInput.text);
        }
        catch (Exception)
        {
            price = 0;
        }
        if (_attachment == null)
        {
            ErrorInfoTxt.text = Translation.Get("AuctionMissingItem");
        }
        else if ((MiosToggle.isOn && price < 100) || (GoldToggle.isOn && price < 1))
        {
            ErrorInfoTxt.text = Translation.Get("AuctionMinimumPrice");
        }
        // The error text doubles as the check result: it was cleared at the top and only the
        // checks above set it.
        if (ErrorInfoTxt.text == "")
        {
            AddAuctionBtn.interactable = false;
            // The price goes to the amount of the selected currency, and the other amount is sent
            // as 0.
            int mios = MiosToggle.isOn ? price : 0;
            int credits = GoldToggle.isOn ? price : 0;
            AppBootstrap.PostUserItemToAuction(_attachment.PlayerItemID, mios, credits, DurationDropDown.SelectedId * 86400, _attachment.Name, response =>
            {
                // The button is re-enabled on every response. Code 0 counts as failure and shows
                // the message; any other code clears the attachment, refreshes the balance,
                // reloads the auction list and closes the form.
                AddAuctionBtn.interactable = true;
                if (response.Code == 0)
                {
                    InfoWinBaseInternal.Show(Translation.Get("AuctionAddFailed") + " " + response.Message);
                }
                else
                {
                    _attachment = null;
                    AttachmentImg.texture = null;
                    UIBaseInternal.RefreshBalance();
                    UIManager.AuctionWin.AddAuctions();
                    gameObject.SetActive(false);
                }
            });
        }
    }

    /// <summary>
    /// Loads the icon from its asset URL unless the icon is empty or ends with icon.png; those
    /// cases use the built-in missing-item texture. When the attachment is null only the image is
    /// cleared, and the name text keeps its old value.
    /// </summary>
    private void DisplayAttachment()
    {
        if (_attachment != null)
        {
            if (!String.IsNullOrEmpty(_attachment.Icon) && !_attachment.Icon.EndsWith("icon.png"))
            {
                AttachmentImg.texture = AssetLoader.LoadTexture2DFromURL(AppBootstrap.GetAssetUrl(_attachment.Icon), false, false);
            }
            else
            {
                AttachmentImg.texture = AssetLoader.LoadTexture2D("Interface/MissingInventoryItem");
            }
            AttachmentNameTxt.text = _attachment.Name;
        }
        else
        {
            AttachmentImg.texture = null;
        }
    }

    /// <summary>
    /// Fills the duration dropdown with ids 1 to 7, labelled 1 Day through 7 Days, and passes 1 to
    /// Init. The id is the day count that AddAuctionBtnOnClick multiplies by 86400.
    /// </summary>
    void Awake()
    {
        Dictionary<int, string> durationId = new Dictionary<int, string>();
        for (int i = 1; i < 8; i++) durationId.Add(i, i + (i == 1 ? " Day" : " Days"));
        DurationDropDown.Init(durationId, 1);
    }
}

/// <summary>
/// One row in the auction list: it shows an AuctionInfo, accepts only a bid above the shown price,
/// and refreshes its remaining time every frame.
/// </summary>
[AddComponentMenu("")]
public class AuctionItemBaseInternal : MonoBehaviour
{
    public Text CategoryTxt;
    public Text ItemNameTxt;
    public RawImage ItemIconImg;
    public Text TimeTxt;
    public Text CurrentBidTxt;
    public GameObject MiosIconObj;
    public GameObject GoldIconObj;
    public Button BidBtn;
    public InputField BidInput;

    /// <summary>
    /// Set by Show; Update does nothing while it is null.
    /// </summary>
    public AuctionInfo AuctionInfo;


    /// <summary>
    /// Destroys the whole row GameObject, not just this component.
    /// </summary>
    public void Dispose()
    {
        DestroyObject(gameObject);
    }

    /// <summary>
    /// Credits above 0 mark a Gold listing, whose price is shown in credits; otherwise the Mios
    /// price is shown. The bid button is disabled on the player's own listings, and the input is
    /// filled with MyBid when it is positive.
    /// </summary>
    public void Show(AuctionInfo auctionInfo)
    {
        AuctionInfo = auctionInfo;
        CategoryTxt.text = AuctionInfo.Category;
        ItemNameTxt.text = AuctionInfo.Name;
        if (!String.IsNullOrEmpty(AuctionInfo.Preview) && !AuctionInfo.Preview.EndsWith("icon.png"))
        {
            ItemIconImg.texture = AssetLoader.LoadTexture2DFromURL(AppBootstrap.GetAssetUrl(AuctionInfo.Preview), false, false);
        }
        else
        {
            ItemIconImg.texture = AssetLoader.LoadTexture2D("Interface/MissingInventoryItem");
        }
        if (AuctionInfo.Credits > 0)
        {
            CurrentBidTxt.text = AuctionInfo.Credits.ToString();
            MiosIconObj.SetActive(false);
            GoldIconObj.SetActive(true);
        }
        else
        {
            CurrentBidTxt.text = AuctionInfo.Mios.ToString();
            MiosIconObj.SetActive(true);
            GoldIconObj.SetActive(false);
        }
        BidBtn.interactable = (AuctionInfo.OwnerID == Session.AvatarID) ? false : true;
        BidInput.text = (AuctionInfo.MyBid > 0) ? AuctionInfo.MyBid.ToString() : "";
        gameObject.SetActive(true);
    }

    /// <summary>
    /// A parse failure leaves bid at 0, which cannot exceed a non-negative price, so the
    /// higher-price message appears. Example: with a price of 150, a bid of 150 is rejected and 151
    /// is sent. On the reply, code 0 shows the failure text; any other code switches the auction
    /// window to the player's auctions.
    /// </summary>
    public void BidBtnOnClick()
    {
        int bid;
        int.TryParse(BidInput.text, out bid);
        var cost = AuctionInfo.Credits > 0 ? AuctionInfo.Credits : AuctionInfo.Mios;
        if (bid > cost)
        {
            AppBootstrap.BidForAuctionItem(AuctionInfo.ID, bid, response =>
            {
                if (response.Code == 0) InfoWinBaseInternal.Show(Translation.Get("AuctionBidFailed") + " " + response.Message);
                else UIManager.AuctionWin.MyAuctionsBtnOnClick();
            });
        }
        else
        {
            InfoWinBaseInternal.Show(Translation.Get("AuctionBidHigherPrice"));
        }
    }

    /// <summary>
    /// Subtracts the whole seconds since startup from TimeLeft. From one full day up it shows only
    /// the day count; below that it shows h:m:s with two digits each. Example: 90061 gives "1 Day
    /// ", and 3725 gives 01:02:05.
    /// </summary>
    void Update()
    {
        if (AuctionInfo != null)
        {
            int timeLeft = AuctionInfo.TimeLeft - (int)Time.realtimeSinceStartup;
            int days = timeLeft / 86400;
            if (days > 0)
            {
                TimeTxt.text = days + (days == 1 ? " Day " : " Days ");
            }
            else
            {
                int h = timeLeft / 3600;
                int m = (timeLeft - (h * 3600)) / 60;
                int s = timeLeft % 60;
                TimeTxt.text = h.ToString("d2") + ":" + m.ToString("d2") + ":" + s.ToString("d2");
            }
        }
    }
}
