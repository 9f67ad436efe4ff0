/*
 * Runs as a singleton MonoBehaviour that holds immediate-mode GUI state: a screen-state machine, a
 * registry of GUI windows, a popup menu, hover and help tooltips, chat history pruning and
 * nearest-landmark tracking. Awake stores the instance, spawns the shared overlay, event-system
 * and audio prefabs if missing, and reserves window IDs, so the static helpers that go through
 * Instance need Awake to have run first. Update handles hotkeys, prunes chat and picks the nearest
 * landmark. LateUpdate expires the per-frame custom tooltip and feeds the minimap. Each OnGUI pass
 * first resets CursorInUI in ResetCursor, then every drawn rect may set it through
 * MarkCursorAsInUI, and finally the uGUI EventSystem is asked as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[AddComponentMenu("")]
public class UIBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Height in pixels of the strip along the bottom of the screen; OnGUI marks this strip as UI
    /// every pass, so clicks there count as being inside the UI.
    /// </summary>
    public const int TaskbarSize = 73;
    /// <summary>
    /// Seconds, compared against Time.realtimeSinceStartup in CleanupChatHistory.
    /// </summary>
    private const float ChatDisplayTime = 90f;
    private const string ChatFieldDefault = "Type a message here and press 'Enter' to chat with other users!";

    /// <summary>
    /// Set in Awake. Most static helpers dereference it without a null check, so they need a live
    /// instance.
    /// </summary>
    protected static UIBaseInternal Instance;

    public GUISkin Skin;
    public GUISkin PetGUISkin;
    public Texture2D HelpTipNub;

    public static Camera MainCamera;

    /// <summary>
    /// Looked up on the camera's GameObject in Awake; it stays null when no renderer is attached
    /// there, and the minimap code checks for that.
    /// </summary>
    private static MapRendererBaseInternal _mapScreenRenderer;
    private static Action _activityScreenCallback;
    private bool _teleportToRoom;
    /// <summary>
    /// Latch so the minimap texture is handed to the top-right panel only once, after it first
    /// becomes available.
    /// </summary>
    private bool _setupMapTexture;
    /// <summary>
    /// Reserved in Awake; the full-screen overlay window is drawn under this ID.
    /// </summary>
    private int _overlayWindowID;
    private static GameObject _statsMonitor;
    /// <summary>
    /// Reserved in Awake, and shared by every popup menu that OpenPopupMenu opens.
    /// </summary>
    private static int _popupMenuWindowID;
    /// <summary>
    /// Time.time of the last change to the nearest landmark name.
    /// </summary>
    private static float _nearestLandmarkChange;
    private static string _customTooltip;
    /// <summary>
    /// Last mouse position seen by DisplayTooltips. Tooltips wait until the mouse has been still
    /// for 0.2 s after _lastMouseMoveTime.
    /// </summary>
    private Vector3 _mousepos;
    private float _lastMouseMoveTime;
    /// <summary>
    /// Zero means no modal window. While it is non-zero, OnGUI draws only that window, plus notices
    /// and the help tip.
    /// </summary>
    private int _modalWindowID;
    /// <summary>
    /// Popup menu state. It is written by OpenPopupMenu, and a click on an option or a mouse-up
    /// outside the menu closes it.
    /// </summary>
    private static bool _popupMenuOpen;
    private static Vector2 _popupMenuCorner;
    private static Vector2 _popupMenuScroll;
    private static KeyValuePair<string, Action>[] _popupMenuOptions;
    /// <summary>
    /// Counter of the last reserved ID. The first reservation returns 1, so 0 never names a window
    /// and serves as "none" for the modal and focus IDs.
    /// </summary>
    private int _windowId;
    /// <summary>
    /// Pending focus request. DisplayWindows applies it and resets it to 0, but only while no modal
    /// window is up.
    /// </summary>
    private static int _focusWindowID;
    private static bool _chatScrollToEnd;
    private static float _lastChatTime;
    /// <summary>
    /// Set when Return is released in Update.
    /// </summary>
    private static bool _chatNeedsFocus;
    private static bool _hasPopoverInitialised;
    private bool haveShownDownload;
    private readonly List<ToolbarButton> _toolbarButtons = new List<ToolbarButton>();
    /// <summary>
    /// Open windows, keyed by reserved ID. ProcessWindow draws each one every GUI pass and writes
    /// its dragged rect back into the entry.
    /// </summary>
    private readonly Dictionary<int, WindowData> _windows = new Dictionary<int, WindowData>();
    private string _chatFieldInput = ChatFieldDefault;
    private Vector2 _chatScroll = Vector2.zero;

    /// <summary>
    /// True while a UI input field has focus.
    /// </summary>
    public static bool InputFieldFocused = false;

    /// <summary>
    /// Whether the space UI should be displayed
    /// </summary>
    public static bool Enabled = true;


    /// <summary>
    /// Backing field for CurrentScreen; only its setter should change it, so the exit and entry
    /// hooks run.
    /// </summary>
    private static ScreenState _screenState = ScreenState.Normal;

    /// <summary>
    /// Stays empty until Update finds a landmark. Update never sets it back to empty, so the last
    /// name survives when the landmark list becomes empty.
    /// </summary>
    private static string _nearestLandmark = "";

    private static float _minimapZoomDistance = 50;

    /// <summary>
    /// Mouse position in GUI coordinates (y grows downward), refreshed by ResetCursor at the start
    /// of each pass.
    /// </summary>
    private static Vector2 _mousePosInGUI = Vector2.zero;

    /// <summary>
    /// Per-player title colours keyed by player ID. SetTitleColor overwrites the entry on repeated
    /// calls.
    /// </summary>
    private static readonly Dictionary<uint, Color
        > PlayerTitleColorDic = new Dictionary<uint, Color
        >();

    //Chat
    private static readonly Dictionary<string, Queue<ChatMessage>> ChatMessages =
        new Dictionary<string, Queue<ChatMessage>>
        {
            {"General", new Queue<ChatMessage>()},
            {"Region", new Queue<ChatMessage>()}
        };

    /// <summary>
    /// Starts empty.
    /// </summary>
    private static readonly Dictionary<string, float> ChatLastMessageTime = new Dictionary<string, float>
    {

    };

    /// <summary>
    /// Starts on the "General" channel, one of the two keys that ChatMessages is seeded with.
    /// </summary>
    private static string _chatChannelSelected = "General";
    private static bool _chatOpen = true;


    /// <summary>
    /// Determines if the mouse is hovering over a UI object and clicking on it would reault in that object being affected
    /// Used by character control functions to disable walking and click areas when the mouse is not over the "window" containing the player.
    /// </summary>
    public static bool MouseIsBusy
    {
        // Reports false unconditionally, so callers that gate walking or clicking on it are never
        // blocked by it.
        get
        {
            return false;
        }
    }


    /// <summary>
    /// Get instance of map screen renderer
    /// </summary>
    public static MapRendererBaseInternal MapScreenRenderer
    {
        get { return _mapScreenRenderer; }
    }

    /// <summary>
    /// Toggles viewing the friend's list
    /// </summary>
    public static bool InFriendsList { get; set; }



    /// <summary>
    /// Check to see if the top bar is being displayed.
    /// If not, we know we're in "fullscreen" mode
    /// </summary>
    public static bool RenderWindowsAndTop
    {
        // True only in Normal. Outfit, Map, Activity and EscapeMenu all count as fullscreen, and
        // in those states the window and popup drawing in OnGUI is skipped.
        get { return CurrentScreen == ScreenState.Normal; }
    }


    /// <summary>
    /// True if the cursor is hovering over a UI component
    /// </summary>
    public static bool CursorInUI { get; private set; }


    /// <summary>
    /// When true, the main toolbar will be hidden until set to false
    /// </summary>
    public static bool DisableToolbar
    {
        // Reads true when the main UI GameObject is inactive, and false when no UIManager exists.
        // Update's Escape handling is ignored while this is true.
        private get
        {
            //Query to see if main ui has toolbar displayed
            return UIManager.Instance != null ? !UIManager.MainUI.gameObject.activeSelf : false;
        }
        // Does nothing when no UIManager exists. Otherwise it hides or shows the main UI, which is
        // the same state the getter reads back.
        set
        {
            if (UIManager.Instance == null)
            {
                return;
            }

            if (value)
            {
                UIManager.MainUI.Hide();
            }
            else
            {
                UIManager.MainUI.Show();
            }
        }
    }

    /// <summary>
    /// When not null, this function will be called during ongui to render an overlay
    /// (This function can be used to override the updating of the mouse being inside/ouside of the UI)
    /// </summary>
    public static Action OverlayFunction { get; set; }

    /// <summary>
    /// Assign an action here to fire off when being closed (called on either scrim click or close button
    /// </summary>
    public static Action ActivityCloseCallback { get; set; }

    /// <summary>
    /// Fired when an activity wants to open fullscreen
    /// </summary>
    public static Action ActivityScreenCallback
    {
        //Caller should have no need to read this
        private get { return _activityScreenCallback; }
        // Assigning null closes the activity: the close callback runs once and is cleared before
        // the screen goes to Normal, so the Activity exit branch of CurrentScreen finds it null
        // and does not fire it again. Assigning a callback stores it and enters Activity. When
        // Activity is already current, the setter of CurrentScreen does nothing, so the draw
        // callback is simply replaced.
        set
        {
            if (value == null)
            {
                //close
                if (ActivityCloseCallback != null)
                {
                    ActivityCloseCallback();
                }
                ActivityCloseCallback = null;

                CurrentScreen = ScreenState.Normal;
                _activityScreenCallback = null;
            }
            else
            {
                //open
                _activityScreenCallback = value;
                CurrentScreen = ScreenState.Activity;
            }
        }
    }


    //Controls if "outside" parts of the UI should be drawn to screen
    public static bool RenderOutsideUI
    {
        get
        {
            // False before Awake has set Instance, when the UI has been toggled off with F9 or
            // Alt+U, or in any fullscreen state.
            return Instance != null && Enabled && CurrentScreen == ScreenState.Normal;
        }
    }


    /// <summary>
    /// This can be used to enter "fullscreen" mode. Where all UI elements are expected to go away
    /// replaced with the UI pushed into this function.
    /// </summary>
    public static ScreenState CurrentScreen
    {
        get { return _screenState; }
        // Has no effect when the value is unchanged. Otherwise it clears the help tooltip, runs
        // exit handling for the old state, stores the new one, then runs entry hooks. Only
        // Activity has exit work: it fires and drops the close callback and the draw callback. For
        // example, going from Activity to Map fires the close callback, clears both callbacks,
        // sets Map, then calls HelpTips.OpenMapUi.
        set
        {
            if (value != _screenState)
            {
                ClearHelpToolTip();

                //fire activity close if this screen was an activity
                switch (_screenState)
                {
                    case ScreenState.Activity:
                        if (ActivityCloseCallback != null)
                        {
                            ActivityCloseCallback();
                        }
                        ActivityCloseCallback = null;
                        _activityScreenCallback = null;
                        break;

                    case ScreenState.Outfit:
                        break;

                    case ScreenState.Map:
                        break;
                }


                // The new state is stored before the entry hooks run, so any hook that reads
                // CurrentScreen sees the new value.
                _screenState = value;

                switch (value)
                {
                    case ScreenState.Outfit:
                        HelpTips.ResetWardrobe();
                        break;
                    case ScreenState.Map:
                        HelpTips.OpenMapUi();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Lets internal functions know if activity should close when screen moves to normal
    /// </summary>
    public bool ActivityUsingScreen
    {
        get { return CurrentScreen == ScreenState.Activity; }
        // Assigning false forces Normal from any state, not only from Activity.
        set
        {
            if (value)
            {
                CurrentScreen = ScreenState.Activity;
            }
            else
            {
                CurrentScreen = ScreenState.Normal;
            }
        }
    }


    /// <summary>
    /// Gets the name of the nearest landmark
    /// </summary>
    public static string NearestLocation { get { return _nearestLandmark; } }


    /// <summary>
    /// CSS alt-tags like feature where you can set your own string for a short tooltip
    /// Set this when creating the UI object and the space UI will replace the normal GUI.tooltip variable with your custom one
    /// for display
    /// </summary>
    private static bool CustomToolTipSet { get; set; }

    /// <summary>
    /// Must be set again every frame to stay visible. LateUpdate assigns null through this setter
    /// when no set happened that frame, and the setter flips CustomToolTipSet too, which is why
    /// LateUpdate clears the flag right after.
    /// </summary>
    public static string CustomTooltip
    {
        get { return _customTooltip; }
        set
        {
            _customTooltip = value;
            CustomToolTipSet= true;
        }
    }

    /// <summary>
    /// Is the UI currently getting/updating the balances?
    /// </summary>
    public static bool CurrencyRefreshing { get; private set; }

    /// <summary>
    /// Holds the global skin for the UI
    /// </summary>
    public static GUISkin
        MasterSkin { get { return Instance.Skin; } }

    /// <summary>
    /// Pet skin to send to the library manager so we can just have one skin (for performance reasons)
    /// and manage it all from one script. Holds custom css for pets.
    /// </summary>
    public static GUISkin
        PetSkin { get { return Instance.PetGUISkin; } }

    /// <summary>
    /// Shorthand function to reveal or hide oval toolbar
    /// </summary>
    public static bool HideToolbar
    {
        // Unlike DisableToolbar, it reads and drives UIManager.MainUI directly, so MainUI must
        // exist whenever this is used.
        get { return !UIManager.MainUI.gameObject.activeSelf; }
        set
        {
            if (value) { UIManager.MainUI.Hide(); }
            else { UIManager.MainUI.Show(); }
        }
    }

    /// <summary>
    /// Disables the layer of help tips that can be displayed to the user for in-world usability
    /// </summary>
    public static bool DisableHelpTips { private get; set; }

    /// <summary>
    /// Written by ShowHelpToolTip and read by DisplayHelpToolTip, which draws nothing once
    /// Time.time passes HelpTipExpires. ClearHelpToolTip sets HelpTipExpires to 0 to hide the tip.
    /// </summary>
    protected static float HelpTipExpires { get; set; }
    protected static float HelpTipAdded { get; set; }
    protected static string HelpTipText { get; set; }
    protected static Vector2 HelpTipLocation { get; set; }
    protected static Vector2 HelpTipSize { get; set; }

    /// <summary>
    /// Ignored for a null or empty name, or when no UIManager exists. The name is also the key that
    /// ClearActivityButton removes by.
    /// </summary>
    public static void SetActivityButton(string buttonName, Action callback, string toolTip = "")
    {
        if (string.IsNullOrEmpty(buttonName))
        {
            return;
        }

        if (UIManager.Instance != null)
        {
            ClickableAction button = new ClickableAction();
            button.Name = buttonName;
            button.OnClick = callback;
            button.Tooltip = toolTip;
            ActivityButtonsBaseInternal.ShowButton(button);
        }
    }

    public static void ClearActivityButton(string buttonName)
    {
        if (string.IsNullOrEmpty(buttonName))
        {
            return;
        }

        if (UIManager.Instance != null)
        {
            ActivityButtonsBaseInternal.ClearButton(buttonName);
        }
    }

    /// <summary>
    /// Goes through CurrentScreen, so an open activity's close callback still fires.
    /// </summary>
    public static void CloseFullscreenActivity()
    {
        CurrentScreen = ScreenState.Normal;
    }

    /// <summary>
    /// Camera and Instance are set first because ReserveWindowID dereferences Instance. On a fresh
    /// instance the popup menu gets ID 1 and the overlay gets ID 2, so the first AddWindow returns
    /// 3.
    /// </summary>
    public void Awake()
    {
        MainCamera = GetComponent<Camera>();
        Instance = this;

        InstantiateUIPrefabs();

        UIManager.MainUI.TopRightPanel.UpdateBalance();
        _popupMenuWindowID = ReserveWindowID();
        _overlayWindowID = ReserveWindowID();

        _mapScreenRenderer = MainCamera.GetComponent<MapRendererBaseInternal>();
    }

    /// <summary>
    /// Each of the three shared objects is created only when it is missing, so repeated calls do
    /// not duplicate them. Here only the event system is marked DontDestroyOnLoad.
    /// </summary>
    internal static void InstantiateUIPrefabs()
    {
        //Only load overlay/eventsystem if not loaded already
        if (WorldManager.primaryObject == null)
        {
            GameObject overlayPrefab;
            // The VR overlay is chosen when either platform check is true.
            if (PlatformChecks.GetPlatformAppId() || PlatformChecks.IsTargetPlatformSupported())
            {
                overlayPrefab = AssetLoader.Load<GameObject>("Prefabs/NewUI/INTERNAL_UI-Overlay VR");
            }
            else
            {
                overlayPrefab = AssetLoader.Load<GameObject>("Prefabs/NewUI/INTERNAL_UI-Overlay");
            }

            WorldManager.primaryObject = Instantiate(overlayPrefab);

            WorldManager.primaryObject.transform.position = Vector3.zero;
            WorldManager.primaryObject.SetActive(true);

            if (PlatformChecks.GetPlatformAppId())
            {
                // When the app-ID check is true, the overlay is moved from the origin down to y =
                // -10000.
                WorldManager.primaryObject.transform.position = new Vector3(0, -10000, 0);
            }

            Debug.Log("UI Awake: Instantiate UI_Overlay." + WorldManager.primaryObject.activeSelf);
        }

        if (WorldManager.secondaryObject == null)
        {
            GameObject eventSystemPrefab = Instantiate(AssetLoader.Load<GameObject>("Prefabs/NewUI/INTERNAL_EventSystem"));
            eventSystemPrefab.transform.position = Vector3.zero;
            eventSystemPrefab.SetActive(true);
            WorldManager.secondaryObject = eventSystemPrefab;
            DontDestroyOnLoad(eventSystemPrefab);

            Debug.Log("UI Awake: Instantiate UI_Event." + WorldManager.secondaryObject.activeSelf);
        }



        // Whether an audio manager exists is judged by AudioManagerBaseInternal.Instance; the
        // spawned object is not kept in any field here.
        if (AudioManagerBaseInternal.Instance == null)
        {
            GameObject audioManager = Instantiate(AssetLoader.Load<GameObject>("Prefabs/NewUI/INTERNAL_AudioManager"));
            audioManager.transform.position = Vector3.zero;
            audioManager.SetActive(true);
        }
    }



    bool ShouldHighlightFriends()
    {
        return Session.FriendRequests != null && Session.FriendRequests.Count > 0;
    }

    public static void OpenOufitUi()
    {
        CurrentScreen = ScreenState.Outfit;
    }

    /// <summary>
    /// Expires the custom tooltip when it was not set this frame, then updates the minimap once the
    /// main UI is loaded. The texture may still be null for the first frames, so the one-time
    /// SetMiniMap is retried each frame until it is ready, while UpdateMiniMap(false) runs every
    /// frame as long as a renderer exists.
    /// </summary>
    public void LateUpdate()
    {
        if (!CustomToolTipSet)
        {
            CustomTooltip = null;
            
        }

        CustomToolTipSet = false;



        if (UIManager.MainUILoaded)
        {
            if (_mapScreenRenderer != null)
            {
                if (!_setupMapTexture)
                {
                    if (_mapScreenRenderer.MapTexture != null)
                    {
                        _setupMapTexture = true;
                        UIManager.MainUI.TopRightPanel.SetMiniMap(_mapScreenRenderer.MapTexture,
                            _mapScreenRenderer.MapBounds);
                    }
                }

                UIManager.MainUI.TopRightPanel.UpdateMiniMap(false);
            }
        }
    }

    public static void OpenClothesScreen()
    {
        CurrentScreen = ScreenState.Outfit;
    }




    /// <summary>
    /// Per-frame work: hotkeys, chat pruning, the nearest-landmark search and the analytics tick.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.F6))
        {
            //Temporary way to toggle a new possible method of occcluding the avatar (default to on)
            int value = PlayerPrefs.GetInt("space.others.occlusion", 0) != 0 ? 0 : 1;
            PlayerPrefs.SetInt("space.others.occlusion", value);

            HintManager.ShowNotice("Clothing Occlusion",
                "" + (value != 0 ? "Enabled" : "Disabed") + " the new method for clothing occlusion",
                Constants.NoticeType.Info);
        }


        // F9 (on release) and Alt+U (on press) both toggle Enabled and the UIManager object. OnGUI
        // returns at once while Enabled is false.
        if (Input.GetKeyUp(KeyCode.F9))
        {
            Enabled = !Enabled;
            UIManager.Instance.gameObject.SetActive(Enabled);
        }

        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            if (Input.GetKeyDown(KeyCode.U))
            {
                Enabled = !Enabled;
                UIManager.Instance.gameObject.SetActive(Enabled);
            }
        }

        if (Input.GetKeyUp(KeyCode.Return))
        {
            _chatNeedsFocus = true;
        }

        // Escape does nothing while the toolbar is disabled. Otherwise any non-Normal screen
        // returns to Normal, which also closes an activity, and Normal opens EscapeMenu. A second
        // Escape therefore closes the escape menu.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!DisableToolbar)
            {
                if(CurrentScreen != ScreenState.Normal)
                {
                    CurrentScreen = ScreenState.Normal;
                }
                else
                {
                    CurrentScreen = ScreenState.EscapeMenu;
                }
            }
        }

        CleanupChatHistory();

        //find nearest landmark and save it as a variable
        float minDist = float.MaxValue;
        string nearName = null;
        Landmark nearLandmark = null;

        foreach (Landmark mark in WorldManager.Landmarks)
        {
            var pos = transform.position;
            if (WorldManager.GetLocalAvatar() != null)
            {
                pos = WorldManager.GetLocalAvatar().transform.position;
            }

            float curDist = Vector3.Distance(mark.Position, pos);
            if (curDist < minDist)
            {
                minDist = curDist;
                nearName = mark.Name;
                nearLandmark = mark;
            }
        }

        // Only a non-empty, different name counts as a change. With no landmarks nearName stays
        // null, and the old name is kept.
        if (nearName != _nearestLandmark && !string.IsNullOrEmpty(nearName))
        {
            _nearestLandmark = nearName;
            _nearestLandmarkChange = Time.time;

            TextureCache.OnLandmarkChanged(nearLandmark);
        }

        Analytics.Tick();
    }

    /// <summary>
    /// Only the oldest message of each queue is checked, so at most one message per channel is
    /// removed per frame. This relies on messages being enqueued in timestamp order. Example:
    /// timestamps 10 and 20 at realtime 105 give ages 95 and 85, so only the first is removed. The
    /// lock is taken on the dictionary itself.
    /// </summary>
    static void CleanupChatHistory()
    {
        lock (ChatMessages)
        {
            foreach (var messageQueues in ChatMessages)
            {
                if (messageQueues.Value.Count > 0)
                {
                    ChatMessage msg = messageQueues.Value.Peek();

                    if ((Time.realtimeSinceStartup - msg.TimeStamp) > ChatDisplayTime)
                    {
                        messageQueues.Value.Dequeue();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows a reward notice labelled with Constants.ava, then refreshes the balance. An amount of
    /// 50 yields the title "50 &lt;ava&gt; Earned!", where &lt;ava&gt; stands for the text of that
    /// constant.
    /// </summary>
    public static void ShowEarnMios(int amount)
    {
        string amountMSG = "" + amount + " " + Constants.ava + " Earned!";
        string description = "You just earned some " + Constants.ava + " - good job!";
        HintManager.ShowNotice(amountMSG, description, Constants.NoticeType.Reward);
        RefreshBalance();
    }

    /// <summary>
    /// Same as ShowEarnMios, but the notice type is Loss and the reason is appended to the
    /// description.
    /// </summary>
    public static void ShowSpendMios(int amount, string reason)
    {
        string amountMSG = "" + amount + " " + Constants.ava + " Spent";
        string description = "You just spent " + amount + " " + Constants.ava + " on " + reason + ".";
        HintManager.ShowNotice(amountMSG, description, Constants.NoticeType.Loss);
        RefreshBalance();
    }

    /// <summary>
    /// CurrencyRefreshing stays true until the asynchronous callback arrives. The callback copies
    /// every balance field into Session, treats any IsPremium above 0 as premium, and refreshes the
    /// shop balance only while the main UI is hidden. The thresholds are cumulative: a balance of
    /// 600000 triggers 75 and 76 but not 77.
    /// </summary>
    public static void RefreshBalance()
    {
        CurrencyRefreshing = true;
        AppBootstrap.GetBalance(bal =>
        {
            CurrencyRefreshing = false;

            Session.Silver = bal.Mios;
            Session.Jios = bal.Jios;
            Session.Credits = bal.Credits;
            Session.Premium = bal.IsPremium > 0;

            Session.SocialGold = bal.SocialGold;
            Session.SocialSilver = bal.SocialSilver;
            Session.SocialFlower = bal.SocialFlower;

            UIManager.MainUI.TopRightPanel.UpdateBalance();

            if (!UIManager.MainUI.gameObject.activeSelf)
            {
                if (UIManager.ShopWin != null)
                {
                    UIManager.ShopWin.UpdateBalance();
                }
            }

            if (Session.Silver >= 100000)
            {
                TextureCache.HandleAchievements(75);
            }
            if (Session.Silver >= 500000)
            {
                TextureCache.HandleAchievements(76);
            }
            if (Session.Silver >= 1000000)
            {
                TextureCache.HandleAchievements(77);
            }
            
        });
    }

    public static void UpdateEmailNotification()
    {
        if (UIManager.Instance != null)
        {
            UIManager.MainUI.TopRightPanel.UpdateMailNotification();
        }
    }

    /// <summary>
    /// Appends under a lock on the list. Instance must exist. isActive and shouldHighlight may be
    /// left null.
    /// </summary>
    public static void RegisterToolbarIcon(GUIContent content, Action onclick, Func<bool> isActive = null, Func<bool> shouldHighlight = null)
    {
        lock (Instance._toolbarButtons)
        {
            Instance._toolbarButtons.Add(new ToolbarButton { Content = content, OnClick = onclick, Active = isActive, Highlight = shouldHighlight });
        }
    }

    /// <summary>
    /// Builds the button content from text, icon and tooltip, then appends it like the other
    /// overload.
    /// </summary>
    public static void RegisterToolbarIcon(Texture2D icon, string text, string tooltip, Action onclick,
        Func<bool> isActive = null, Func<bool> shouldHighlight = null)
    {
        lock (Instance._toolbarButtons)
        {
            Instance._toolbarButtons.Add(new ToolbarButton { Content = new GUIContent(text, icon, tooltip), OnClick = onclick, Active = isActive, Highlight = shouldHighlight });
        }
    }

    /// <summary>
    /// Leaves GUI.skin unchanged when there is no instance yet.
    /// </summary>
    public static void SetSkin()
    {
        if (Instance == null) { return; }

        GUI.skin = Instance.Skin;
    }

    /// <summary>
    /// Order matters: ResetCursor clears CursorInUI, a modal window suppresses all window, tooltip,
    /// popup and title drawing, and each drawn rect may then mark the cursor as inside the UI.
    /// Notices, achievements and the help tip draw in every state. The EventSystem check comes last
    /// so uGUI elements can also claim the cursor.
    /// </summary>
    public void OnGUI()
    {
        if (!Enabled)
        {
            return;
        }

        ResetCursor();

        GUI.skin = Skin;
        bool somethingShouldHaveFocus = false;

        if (_modalWindowID != 0)
        {
            DisplayModalWindow();
            CursorInUI = true;
            somethingShouldHaveFocus = true;
        }

        // For a 1080-pixel-high screen the rect starts at y = 1007 and is 73 high.
        var toolbarRect = new Rect(0, Screen.height - TaskbarSize, Screen.width, TaskbarSize);
        MarkCursorAsInUI(toolbarRect);

        if (!somethingShouldHaveFocus)
        {
            if (RenderWindowsAndTop)
            {
                if (UIManager.MainUILoaded)
                {
                    if (MapScreenRenderer != null)
                    {
                        UIManager.MainUI.TopRightPanel.UpdateMarksPosition();
                    }
                }

                DisplayWindows();
                DisplayTooltips();
                DisplayPopupMenu();
            }
        }

        if (!somethingShouldHaveFocus)
        {
            if (CurrentScreen == ScreenState.Normal)
            {
                DisplayAvatarTitles();
            }
        }

        if (!somethingShouldHaveFocus)
        {
            // In Activity the activity's own draw callback runs, then the registered windows.
            // Tooltips and the popup menu are not drawn in this state.
            if (CurrentScreen == ScreenState.Activity)
            {
                if (ActivityScreenCallback != null)
                {
                    ActivityScreenCallback();
                }
                DisplayWindows();
            }
        }

        HintManager.DrawNotices();
        TextureCache.HandleAchievements();

        DisplayHelpToolTip();

        if (Application.isEditor)
        {
            if (Input.GetKey(KeyCode.RightControl))
            {
                DisplayDebugStats();
            }
        }
            
        // Combines immediate-mode hit tests with uGUI: when no drawn rect held the cursor, it asks
        // the EventSystem whether the pointer is over a uGUI object.
        if (!CursorInUI)
        {
            if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            {
                CursorInUI = true;
            }
        }

        // True only when the selected uGUI object has an InputField component; any other
        // selection, or none, gives false.
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
        {
            var input = EventSystem.current.currentSelectedGameObject.GetComponent<InputField>();
            InputFieldFocused = input != null;
        }
        else
        {
            InputFieldFocused = false;
        }
    }

    void DisplayDebugStats()
    {
    }


    /// <summary>
    /// Starts each pass with CursorInUI false. A non-zero hotControl means a GUI control owns the
    /// mouse, as during a drag, so the cursor counts as in the UI. Every fullscreen state except
    /// Activity claims the whole screen. The mouse Y is flipped into GUI space: on a 1080-pixel
    /// screen, input y 100 becomes 980.
    /// </summary>
    internal static void ResetCursor()
    {
        CursorInUI = false;

        if (GUIUtility.hotControl > 0)
        {
            CursorInUI = true;
        }

        
        if (CurrentScreen != ScreenState.Normal)
        {
            if (CurrentScreen != ScreenState.Activity)
            {
                CursorInUI = true;
            }
        }

        _mousePosInGUI = new Vector2(
            Input.mousePosition.x,
            Screen.height - Input.mousePosition.y);
    }

    /// <summary>
    /// When the modal ID no longer names an open window, as after CloseWindow, the modal state is
    /// cleared and nothing is drawn this pass. The screen is dimmed with half-alpha black, and the
    /// colour is reset before the window is drawn so the window itself is not tinted. Focus and
    /// front order are forced every pass.
    /// </summary>
    void DisplayModalWindow()
    {
        if (!_windows.ContainsKey(_modalWindowID))
        {
            _modalWindowID = 0;
            return;
        }

        GUI.color = new Color32(0, 0, 0, 128);
        GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "", "TopBar");
        GUI.color = Color.white;

        ProcessWindow(_modalWindowID);

        GUI.FocusWindow(_modalWindowID);
        GUI.BringWindowToFront(_modalWindowID);
    }

    public static void SetModalWindow(int id)
    {
        // Expects an ID returned by AddWindow; 0 turns modal mode off.
        Instance._modalWindowID = id;
    }

    public static void SetTitleColor(uint playerId, Color titleColor)
    {
        PlayerTitleColorDic[playerId] = titleColor;
    }
    void DisplayAvatarTitles()
    {
    }


    /// <summary>
    /// Anchors the menu at the current mouse position in GUI coordinates and resets scrolling.
    /// Opening a new menu replaces the previous options.
    /// </summary>
    public static void OpenPopupMenu(KeyValuePair<string, Action>[] items)
    {
        _popupMenuOpen = true;
        _popupMenuOptions = items;
        _popupMenuScroll = Vector2.zero;
        _popupMenuCorner = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        if (_popupMenuWindowID != -1)
        {
            GUI.BringWindowToFront(_popupMenuWindowID);
        }
    }

    /// <summary>
    /// Height is min(350, n*30 + 10): 5 options give 160, and 12 options would give 370, which is
    /// capped to 350. The menu sits 5 pixels below the anchor and is 200 wide. A mouse-up outside
    /// closes it, but the window is still drawn for that pass.
    /// </summary>
    static void DisplayPopupMenu()
    {
        if (!_popupMenuOpen)
        {
            return;
        }

        var height = Mathf.Min(350, _popupMenuOptions.Length * 30 + 10);

        Rect popupMenuArea = new Rect(_popupMenuCorner.x, _popupMenuCorner.y + 5, 200, height);

        if (popupMenuArea.Contains(Event.current.mousePosition) == false)
        {
            if (Event.current.type == EventType.MouseUp)
            {
                _popupMenuOpen = false;
            }
        }

        GUI.Window(_popupMenuWindowID, popupMenuArea, PopupMenuWindowFunction, "", "Blank");
        GUI.BringWindowToFront(_popupMenuWindowID);

        MarkCursorAsInUI(popupMenuArea);
    }

    /// <summary>
    /// Scrolling is needed once n*30 exceeds 350, that is from 12 options up (11 give 330, 12 give
    /// 360). With scrolling the buttons shrink from 190 to 159 wide to leave room for the
    /// scrollbar. Button i sits at y = 5 + 30i.
    /// </summary>
    static void PopupMenuWindowFunction(int id)
    {
        var needscroll = _popupMenuOptions.Length * 30 > 350;

        int height = Mathf.Min(350, _popupMenuOptions.Length * 30 + 10);


        Rect menugroup = new Rect(0, 0, 200, height);
        GUI.BeginGroup(menugroup, "ComboMenu");

        if (_popupMenuOpen)
        {
            if (needscroll)
            {
                _popupMenuScroll = GUI.BeginScrollView(
                    new Rect(new Rect(5, 10, 190, height - 10)), _popupMenuScroll,
                    new Rect(new Rect(0, 5, 160, _popupMenuOptions.Length * 30 + 5)));
            }

            for (int i = 0; i < _popupMenuOptions.Length; i++)
            {
                var option = _popupMenuOptions[i];
                Rect menuButton = new Rect(5, 5 + i * 30, 200 - (needscroll ? 41 : 10), 30);
                if (GUI.Button(menuButton, option.Key, "ComboOption"))
                {
                    // The menu is closed before the action runs, so an action that calls
                    // OpenPopupMenu leaves the new menu open.
                    _popupMenuOpen = false;

                    option.Value();
                }
            }

            if (needscroll)
            {
                GUI.EndScrollView();
            }
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// Draws every registered window, then applies a pending focus request; while a modal window is
    /// up the request stays pending. The overlay window is only issued on Repaint events, so it
    /// draws above everything else but never receives input events.
    /// </summary>
    void DisplayWindows()
    {
        foreach (var window in _windows)
        {
            ProcessWindow(window.Key);
        }

        if (_focusWindowID != 0)
        {
            if (_modalWindowID == 0)
            {
                GUI.FocusWindow(_focusWindowID);
                GUI.BringWindowToFront(_focusWindowID);
                _focusWindowID = 0;
            }
        }

        if (Event.current.type == EventType.Repaint)
        {
            if (OverlayFunction != null)
            {
                var overlayrect = new Rect(0, 0, Screen.width, Screen.height);
                GUI.Window(_overlayWindowID, overlayrect, OverlayFunc, "", "Blank");
                GUI.BringWindowToFront(_overlayWindowID);
            }
        }

    }

    void OverlayFunc(int id)
    {
        OverlayFunction();
    }

    /// <summary>
    /// GUI.Window returns the possibly dragged rect, and storing it back in w.Size keeps drags
    /// across frames. The window function is called with the ID and the stored Data. A null style
    /// falls back to the skin's default window style.
    /// </summary>
    void ProcessWindow(int id)
    {
        if (_windows.ContainsKey(id))
        {
            var w = _windows[id];
            if (w.GUISkin != null)
            {
                w.Size = GUI.Window(id, w.Size, x => { w.Function(x, w.Data); }, w.Title, w.GUISkin);
            }
            else
            {
                w.Size = GUI.Window(id, w.Size, x => { w.Function(x, w.Data); }, w.Title);
            }

            MarkCursorAsInUI(w.Size);
        }
    }
    /// <summary>
    /// The close sound plays even when the ID is not open. Removing an unknown ID is a no-op.
    /// </summary>
    public static void CloseWindow(int id)
    {
        UIAudioBaseInternal.PlayCloseWindow();
        lock (Instance._windows)
        {
            if (Instance._windows.ContainsKey(id))
            {
                var didremove = Instance._windows.Remove(id);
            }
        }
    }

    /// <summary>
    /// Reserves a fresh ID, stores the window, and queues it for focus. The returned _windowId
    /// equals the ID just reserved, because nothing else reserves an ID in between.
    /// </summary>
    public static int AddWindow(Action<int, object> windowFunction, Rect size, string title,
        object functionArgument = null, GUIStyle uiStyle = null)
    {
        Instance._windows.Add(ReserveWindowID(), new WindowData
        {
            Data = functionArgument,
            Function = windowFunction,
            Size = size,
            Title = title,
            GUISkin = uiStyle
        });

        FocusWindow(Instance._windowId);

        return Instance._windowId;
    }

    /// <summary>
    /// Pre-increment on a single counter shared by windows, the popup menu and the overlay. IDs are
    /// never reused after a window closes.
    /// </summary>
    public static int ReserveWindowID()
    {
        return ++Instance._windowId;
    }

    /// <summary>
    /// Deferred until the next DisplayWindows pass; when it is called several times in one frame,
    /// the last ID wins.
    /// </summary>
    public static void FocusWindow(int id)
    {
        _focusWindowID = id;
    }

    public static bool GetWindowOpen(int id)
    {
        // False after CloseWindow, and for IDs that were only reserved, such as the popup menu and
        // overlay IDs.
        return Instance._windows.ContainsKey(id);
    }

    /// <summary>
    /// Returns a default Rect when the window is not open.
    /// </summary>
    public static Rect GetWindowRect(int id)
    {
        lock (Instance._windows)
        {
            if (Instance._windows.ContainsKey(id))
            {
                return Instance._windows[id].Size;
            }
        }

        return new Rect();
    }

    /// <summary>
    /// Returns null both for an unknown ID and for a window that was added without data.
    /// </summary>
    public static object GetWindowData(int id)
    {
        lock (Instance._windows)
        {
            if (Instance._windows.ContainsKey(id))
            {
                return Instance._windows[id].Data;
            }
        }

        return null;
    }

    /// <summary>
    /// Ignored for unknown IDs. ProcessWindow uses the new rect on its next pass.
    /// </summary>
    public static void SetWindowRect(int id, Rect newRect)
    {
        lock (Instance._windows)
        {
            if (Instance._windows.ContainsKey(id))
            {
                Instance._windows[id].Size = newRect;
            }
        }
    }

    /// <summary>
    /// Routed to the notice window rather than the in-world tooltip. It is suppressed when tips are
    /// disabled, the title or text is empty, or no UIManager exists.
    /// </summary>
    public static void ShowHelpTip(string title, string text, float displayTime = 10f)
    {
        if (DisableHelpTips || string.IsNullOrEmpty(title) || string.IsNullOrEmpty(text) || UIManager.Instance == null)
        {
            return;
        }

        UIManager.NoticeWin.ShowHelpTip(title, text, displayTime);
    }

    /// <summary>
    /// Replaces any current tip. The position is used in GUI coordinates by DisplayHelpToolTip,
    /// which points the nub at it.
    /// </summary>
    public static void ShowHelpToolTip(Vector2 position, string text, float displayTime = 10.0f)
    {
        if (DisableHelpTips)
        {
            return;
        }

        HelpTipAdded = Time.time;
        HelpTipExpires = Time.time + displayTime;
        HelpTipText = text;
        HelpTipLocation = position;
    }

    public static void ClearHelpToolTip()
    {
        // Any elapsed Time.time is above 0, so the display check in DisplayHelpToolTip returns at
        // once.
        HelpTipExpires = 0;
    }

    /// <summary>
    /// Alpha is a fade-out over the last 0.5 s multiplied by a fade-in over the first 0.35 s, then
    /// squared. Example: added at 10, expiring at 20, drawn at 10.175 gives 1 × 0.5 = 0.5, squared
    /// to 0.25, and the box sits (1 − 0.25) × 50 = 37.5 pixels lower, so it slides up as it fades
    /// in.
    /// </summary>
    void DisplayHelpToolTip()
    {
        if (HelpTipExpires < Time.time)
        {
            return;
        }

        var alpha = Mathf.Clamp01((HelpTipExpires - Time.time) / 0.5f) *
                    Mathf.Clamp01((Time.time - HelpTipAdded) / 0.35f);
        alpha *= alpha;

        GUI.color = new Color(1, 1, 1, alpha);

        var height = GUI.skin.FindStyle("HelpTip").CalcHeight(new GUIContent(HelpTipText), 300);

        HelpTipSize = new Vector2(300, height);

        var rectLeft = 8;
        var rectRight = 10;
        var r2horizmodifier = -4;
        var r2width = 23;

        // On the left half of the screen the box starts 31 pixels left of the point. On the right
        // half it extends leftward, starting at x − 277 for a 300-wide box. When fully faded in,
        // its bottom edge sits 6 pixels above the point.
        Rect rect = new Rect(HelpTipLocation.x - rectLeft - (HelpTipLocation.x > Screen.width / 2f ? HelpTipSize.x - (r2width + rectLeft) : r2width), HelpTipLocation.y - rectRight - r2horizmodifier + (1 - alpha) * 50 - HelpTipSize.y, HelpTipSize.x, HelpTipSize.y);
        GUI.Box(rect, HelpTipText, "HelpTip");

        // The 32 by 32 nub is drawn 8 pixels left of and 10 pixels above the point.
        Rect r2 = new Rect(HelpTipLocation.x - rectLeft, HelpTipLocation.y - rectRight, 32, 32);
        GUI.DrawTexture(r2, HelpTipNub);

        GUI.color = Color.white;
    }

    //Call this function during OnGUI or OnWindow to reserve this space for the cursor to be
    //deemed "inside" the UI and clicks passed through. (Virtual Mouse Lock)
    public static void MarkCursorAsInUI(Rect rect)
    {
        // Once true, it stays true for the rest of the pass. The rect must be in the same GUI
        // space as _mousePosInGUI, which ResetCursor refreshes at the start of the pass.
        if (!CursorInUI)
        {
            CursorInUI = rect.Contains(_mousePosInGUI);
        }
    }

    /// <summary>
    /// Drops empty messages, messages from a blocked sender, and user-channel messages whose
    /// channel ID names a blocked user. The channel ID is parsed only for user channels, and
    /// uint.Parse throws on a non-numeric ID. Accepted messages go to the chat manager, not to the
    /// local ChatMessages queues.
    /// </summary>
    public static void QueueChatMessage(string message, string senderName, uint senderAvatarID, ChatChannel sender, string msgTimeStr = "")
    {
        //Cleanup msg to make sure its not from a blocked user
        if (string.IsNullOrEmpty(message) || FriendIdRegistry.IsBlocked(senderAvatarID)
            || sender.Type == ChannelType.User && FriendIdRegistry.IsBlocked(uint.Parse(sender.ID)))
        {
            return;
        }

        ChatWindowRegistry.ChatManager.QueueChatMessage(message, senderName, senderAvatarID, sender, msgTimeStr);
    }

    public static void QueueSystemMessage(string message)
    {
        if (UIManager.Instance != null && UIManager.MainUI != null)
        {
            string senderName = "System";
            // Sent as a "/me" line from "System" with sender ID 0 on a system channel. It is
            // dropped when UIManager or MainUI is missing.
            ChatWindowRegistry.ChatManager.QueueChatMessage("/me " + message, senderName, 0, new ChatChannel(ChannelType.System, senderName, 1), "");
        }
    }

    public static void QueueScriptMessage(string message, string from)
    {
        if (UIManager.Instance != null && UIManager.MainUI != null)
        {
            // Same path as QueueSystemMessage, but the sender name is the caller's and the channel
            // is named "Script".
            ChatWindowRegistry.ChatManager.QueueChatMessage("/me " + message, from, 0, new ChatChannel(ChannelType.System, "Script", 1), "");
        }
    }

    public static void SetQuestStep(string questName, string questStep, string stepDescription)
    {
        // Step and description are shown as two lines.
        UIManager.MainUI.TopRightPanel.SetQuestStep(questName, questStep + "\n" + stepDescription);
    }

    public static void ClearQuestStep()
    {
        UIManager.MainUI.TopRightPanel.ClearQuestStep();
    }

    /// <summary>
    /// Skipped when the main UI is missing or hidden.
    /// </summary>
    public static void RefreshQuests()
    {
        if (UIManager.MainUI != null)
        {
            if (UIManager.MainUI.gameObject.activeSelf)
            {
                UIManager.MainUI.TopRightPanel.RefreshQuests();
            }
        }

    }

    /// <summary>
    /// Takes the newest `number` messages by timestamp, then reverses them so they run oldest
    /// first. With timestamps 1, 2 and 3 and number = 2, it yields the messages at 2 and 3 in that
    /// order. An empty queue returns null rather than an empty sequence, so callers must check.
    /// </summary>
    public static IEnumerable<string> GetRecentChatMessages(int number)
    {
        if (ChatMessages.ContainsKey("General"))
        {
            var queue = ChatMessages["General"];

            if (queue.Count > 0)
            {
                return ChatMessages["General"].OrderByDescending(x => x.TimeStamp).Select(c => c.Message).Take(number).Reverse();
            }

        }

        return null;
    }

    public static void WindowRenderTooltip()
    {
        // Lets code outside OnGUI's normal order, such as a window function, draw the hover
        // tooltip.
        Instance.DisplayTooltips();
    }

    /// <summary>
    /// A tooltip appears only after the mouse has been still for 0.2 s. GUI.tooltip takes priority
    /// over CustomTooltip. The box is placed above the cursor, and it flips left or up when it
    /// would run past the right or bottom edge of the screen.
    /// </summary>
    void DisplayTooltips()
    {
        if (Input.mousePosition != _mousepos)
        {
            _mousepos = Input.mousePosition;
            _lastMouseMoveTime = Time.time;
        }

        if (Skin == null)
        {
            return;
        }

        if (Time.time - _lastMouseMoveTime > 0.2f)
        {
            
            if (!string.IsNullOrEmpty(GUI.tooltip) || !string.IsNullOrEmpty(CustomTooltip))
            {
                var content = new GUIContent(string.IsNullOrEmpty(GUI.tooltip)? CustomTooltip : GUI.tooltip);
                var sz = Skin.GetStyle("Tooltip").CalcSize(content);

                var r = new Rect(_mousepos.x, Screen.height - _mousepos.y - sz.y, sz.x, sz.y);

                if (r.xMax > Screen.width)
                {
                    r.x -= r.width;
                }
                if (r.yMax > Screen.height)
                {
                    r.y -= r.height;
                }

                GUI.Label(r, content, "Tooltip");
            }
        }
    }

    public static void NavigateURL(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// Outside the editor, when the feature-lock check is set, the link is never opened directly.
    /// If the second platform check is false, a prompt shows the URL for manual copying. Otherwise
    /// the page is opened through a pop-over, after a confirmation dialog when forceIfNecessary is
    /// set. In all other cases Application.OpenURL is used.
    /// </summary>
    public static void OpenURL(string url, bool newTab = false, bool forceIfNecessary = false)
    {
        Debug.Log("Opening URL: " + url);

        if (PlatformChecks.IsFeatureLocked() && !Application.isEditor)
        {
            if (!PlatformChecks.IsNotQuanerioGame())
            {
                // Present a link for the user to open manually.
                if (Instance != null)
                {
                    PromptWinBaseInternal.Show(
                        "An issue with a popup blocker is preventing the page from loading, you can copy the URL manually below",
                        "OK", x =>
                        {
                            // just close the prompt and clear query, we do nothing else
                        }, "", null, url);
                }

                return;
            }

            if (forceIfNecessary)
            {
                int result = CallbackHelpers.ShowDialog("Your browser is running a popup blocker, open link in current window?", "Open", () =>
                {
                    url = ((url.StartsWith("http://") || url.StartsWith("https://")) ? url : "http://" + url);

                    // Fullscreen is left before the pop-over opens, on both the confirmed and the
                    // direct path.
                    if (Screen.fullScreen)
                    {
                        Screen.fullScreen = false;
                        OpenPopOver(url);
                    }
                    else
                    {
                        OpenPopOver(url);
                    }
                }, "No thanks", null);
            }
            else
            {
                if (Screen.fullScreen)
                {
                    Screen.fullScreen = false;
                    OpenPopOver(url);
                }
                else
                {
                    OpenPopOver(url);
                }
            }

            return;
        }
            
        Application.OpenURL(url);
        
    }

    /// <summary>
    /// Formats as minutes and zero-padded seconds: 125.7 gives "2:05". The panel is shown first and
    /// then hidden when under 0.1 s remain, so zero or negative times end up hidden.
    /// </summary>
    public static void DrawGlobalTimer(float totalSeconds, Rect timerRect)
    {
        string timerText = Mathf.FloorToInt(totalSeconds / 60f) + ":" + Mathf.FloorToInt(Mathf.Repeat(totalSeconds, 60f)).ToString("00");
        ActivityInfoPanelBaseInternal.Show(timerText, timerRect.width, timerRect.height);

        if (totalSeconds < 0.1f)
        {
            ActivityInfoPanelBaseInternal.Hide();
        }
    }

    static void OpenPopOver(string url)
    {
        // Application.ExternalCall invokes the named JavaScript function in the page hosting the
        // player, passing the URL.
        Application.ExternalCall("space_openURL", url);
    }

    /// <summary>
    /// Serializable so Unity can show and store its GUIContent fields in the inspector.
    /// </summary>
    [Serializable]
    public class MenuItemsData
    {
        public GUIContent Chat;
        public GUIContent Friends;
        public GUIContent Explore;
        public GUIContent Outfit;
        public GUIContent Picture;
        public GUIContent Quest;
        public GUIContent News;
        public GUIContent InterioRoom;
        public GUIContent ActivityRanking;
        public GUIContent Settings;
        public GUIContent Help;
        public GUIContent Achievements;
        public GUIContent Register;
        public GUIContent Pets;
        public GUIContent Inventory;
    }

    /// <summary>
    /// Active and Highlight are optional and may be null.
    /// </summary>
    protected class ToolbarButton
    {
        public GUIContent Content;
        public Action OnClick;
        public Func<bool> Active;
        public Func<bool> Highlight;
    }

    /// <summary>
    /// A class rather than a struct, so writes to Size through the dictionary, as in ProcessWindow
    /// and SetWindowRect, change the stored entry.
    /// </summary>
    protected class WindowData
    {
        public object Data;
        public Action<int, object> Function;
        public Rect Size;
        public string Title;
        public GUIStyle GUISkin;
    }

    /// <summary>
    /// TimeStamp is on the Time.realtimeSinceStartup scale; CleanupChatHistory and
    /// GetRecentChatMessages both depend on it.
    /// </summary>
    protected struct ChatMessage
    {
        public string Message;
        public string Contents;
        public string Sender;
        public bool System;
        public float TimeStamp;
        public uint SenderID;
    }

    /// <summary>
    /// Normal is the only state in which the regular windows, tooltips, popup menu and avatar
    /// titles are drawn.
    /// </summary>
    public enum ScreenState
    {
        Normal = 0,
        Outfit = 1,
        Map = 2,
        Activity = 3,
        EscapeMenu = 4,
    }
}
