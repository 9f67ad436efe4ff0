/*
 * Starts the client and logs it in. Awake sets up analytics and loads the saved login fields from
 * PlayerPrefs. Start runs a coroutine that clears the scene, waits a second under OpenVR and sends
 * players on other platforms to the "Startup" scene. WebGL builds outside the editor log in at
 * once unless AlwaysShowUI or NoAutoLogin is set; in the editor or with AlwaysShowUI, OnGUI draws
 * a basic form whose Login button starts the same login. StartLogin hands LoginSuccess and an
 * error handler to Session.LoginLastVisited: success loads the chosen background through
 * WorldManager, and failure goes back to "Startup".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


[AddComponentMenu("")]
public class BootstrapBaseInternal : MonoBehaviour
{
    public GUISkin          Skin;
    /// <summary>
    /// When true, OnGUI draws the login form even outside the editor and StartRoutine skips
    /// automatic login.
    /// </summary>
    public bool             AlwaysShowUI;
    /// <summary>
    /// Only stops automatic login; the form still appears only in the editor or with AlwaysShowUI.
    /// </summary>
    public bool             NoAutoLogin;

    /// <summary>
    /// Background id given to WorldManager.Deserialise once login succeeds; StartLogin overwrites
    /// whatever SetBackgroundToVisit stored.
    /// </summary>
    private int             _backgroundId       = 0;
    private string          _txtUser            = "";
    private string          _txtPass            = "";
    /// <summary>
    /// Awake keeps these defaults only when PlayerPrefs holds no saved value.
    /// </summary>
    private string          _txtDbAddress       = "http://203.0.113.10:6006/worldapi";
    private string          _txtAssetAddress    = "http://203.0.113.10:6006/assets";
    private string          _txtRegionID        = "21";
    
    private TimedUIParticlesBaseInternal _loadingParticles;

    /// <summary>
    /// Any non-empty text opens the popup window in OnGUI; the OK button clears it, which closes
    /// the window.
    /// </summary>
    private string          _popupMessage;

    /// <summary>
    /// Static, so it is shared by all instances and outlives this object; it stops StartRoutine
    /// from running a second login.
    /// </summary>
    private static bool     _loginSuccess;
    /// <summary>
    /// Latch set once by SetLoginInitialised so the form stops drawing and the UI prefabs are
    /// created only once.
    /// </summary>
    private bool            _loginStart;

    void PopupWin(int id)
    {
        if (GUI.Button(new Rect(140, 96, 120, 42), "OK"))
            _popupMessage = "";
    }
    IEnumerator StartRoutine()
    {
        if (_loginSuccess)
        {
            Debug.LogWarning("Warning, already logged in?");
            yield break;
        }

        PlatformChecks.ClearScene();

        if (GlobalSettings.EnabledOpenVR)
        {
            // I know we generally avoid WaitForSeconds due to GC issues, but we only use it here once:
            yield return new WaitForSeconds(1);
        }

        Debug.Log("Starting loading from " + AppBootstrap.GetBaseUrl() + " Application.platform:=" + Application.platform);

        // Every platform but WebGL leaves here for the Startup scene, so the code below runs only
        // in WebGL.
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            Debug.Log("Desktop/mobile client - sending to login screen");
            SceneManager.LoadScene("Startup");
            yield break;
            
        }

        // If this is false, the routine ends and only the OnGUI form can start a login.
        bool doAutoLogin = !AlwaysShowUI && !NoAutoLogin && Application.platform == RuntimePlatform.WebGLPlayer && !Application.isEditor;
        if (doAutoLogin)
        {
            Debug.Log("Starting automatic login");
            // Uses an empty user name and password, so the login relies on the "lastvisited" mode.
            StartLogin(background: 0);
        }
        yield return null;
    }
    public void Start()
    {
        Coroutine c = StartCoroutine(StartRoutine());
    }
    public void Awake()
    {
        Analytics.Init();
        // GetString returns an empty string for a missing key, so user and password start blank,
        // while the other three fields fall back to their defaults.
        _txtUser = PlayerPrefs.GetString("Username");
        _txtPass = PlayerPrefs.GetString("Password");
        _txtDbAddress = PlayerPrefs.GetString("DBAddress", _txtDbAddress);
        _txtAssetAddress = PlayerPrefs.GetString("AssetAddress", _txtAssetAddress);
        _txtRegionID = PlayerPrefs.GetString("Regiondid", _txtRegionID);

    }
    public void SetBackgroundToVisit(int id)
    {
        _backgroundId = id;
    }
    /// <summary>
    /// Sets _loginSuccess and then loads the selected background.
    /// </summary>
    public void LoginSuccess()
    {
        _loginSuccess = true;
        Debug.Log("Got Login Success Callback; loading background " + _backgroundId);
        if (_loadingParticles != null)
        {
	        _loadingParticles.StopAndEventuallyDestroy();
        }
        // Loads the background recorded by StartLogin.
        WorldManager.Deserialise(_backgroundId, 0, false);
        
    }
	/// <summary>
	/// Starts the login.
	/// </summary>
	/// <param name="background">Id of the background to load, when we've logged in.</param>
	/// <param name="username">Login user name.</param>
	/// <param name="password">Login password.</param>
	public void StartLogin(int background = 0, string username = "", string password = "")
    {
        bool needsParticles = _loadingParticles == null;

        _backgroundId = background;

        // Both failure branches hide the loading UI and return to Startup; only a non-empty error
        // is passed to LoginScreenBaseInternal.LoginError for the login screen to use.
        Session.LoginLastVisited(LoginSuccess, s =>
        {
            LoadingWinBaseInternal.Instance.HideLoadingSceneUI();
            Debug.LogWarning("Warning - Login threw error; " + s);
            if (string.IsNullOrEmpty(s))
            {
                Debug.Log("Login failed, start load level - Startup");
                SceneManager.LoadScene("Startup");
            }
            else
            {
				LoginScreenBaseInternal.LoginError = s;
                SceneManager.LoadScene("Startup");
            }
        }, username, password, "lastvisited");
    }

    public void SetLoginInitialised()
    {
        // Runs once, however often it is called, because OnGUI may call it every frame.
        if (!_loginStart)
        {
            _loginStart = true;
            UIBaseInternal.InstantiateUIPrefabs();

            // Show the InternalUI/LoadingScene/Logging In text:
            LoadingWinBaseInternal.Instance.ShowLoggingInUI();
        }
    }
	#region Login Window

    // Enter user name string into text box during login phase.
    // This is just a very basic login UI!
	public void OnGUI()
    {
        GUI.skin = Skin;
        if (Application.isEditor || AlwaysShowUI)
        {
            if (!_loginStart)
            {
                GUILayout.BeginArea(new Rect(50, 50, 500, 300));
                GUILayout.BeginVertical();


                GUILayout.BeginHorizontal();
                GUILayout.Label("Username:", GUILayout.Width(150));

                _txtUser = GUILayout.TextField(_txtUser, GUILayout.ExpandWidth(true));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Password:", GUILayout.Width(150));
                _txtPass = GUILayout.PasswordField(_txtPass, '•', GUILayout.ExpandWidth(true));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Region ID:", GUILayout.Width(150));
                _txtRegionID = GUILayout.TextField(_txtRegionID, GUILayout.ExpandWidth(true));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("DB URL:", GUILayout.Width(200));
                _txtDbAddress = GUILayout.TextField(_txtDbAddress, GUILayout.ExpandWidth(true));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Asset URL:", GUILayout.Width(200));
                _txtAssetAddress = GUILayout.TextField(_txtAssetAddress, GUILayout.ExpandWidth(true));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Login"))
                {
                    // Setting the latch first hides the form from the next frame on, so the button
                    // cannot start a second login.
                    SetLoginInitialised();
                    AppBootstrap.BaseUrl = _txtDbAddress;
                    AppBootstrap.AssetUrl = _txtAssetAddress;
                    // Save to PlayerPrefs
                    PlayerPrefs.SetString("DBAddress", _txtDbAddress);
                    PlayerPrefs.SetString("AssetAddress", _txtAssetAddress);
                    int index;
                    // The region text is used as the background id: "21" gives background 21, and
                    // text that is not a number leaves index at 0.
                    bool result = int.TryParse(_txtRegionID, out index);
                    StartLogin(background:index, username:_txtUser, password:_txtPass);
                }
                GUILayout.EndHorizontal();


                GUILayout.EndVertical();
                GUILayout.EndArea();
            }
        }
        else
        {
            // No form is drawn here, so every frame calls this, and the latch makes only the first
            // call do any work.
            SetLoginInitialised();
        }

        // Drawn whether or not the form is visible.
        if (!string.IsNullOrEmpty(_popupMessage))
            GUI.Window(1, WindowHelpers.CenteredRect(400, 156), PopupWin, _popupMessage, "PopupWindow");
    }
	#endregion

    void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit: clearing scene...");
        // Clears the loaded world before the application exits.
        WorldManager.ClearScene();
        Debug.Log("OnApplicationQuit: quit.");
    }
}
