/*
 * Drives a full-screen loading overlay with four independent modes: logging in, scene loading, a
 * general loading window and a file download meter. Each Show/Hide pair sets its own flag and
 * panel. The hide methods keep the root object active while any flag is still set, so modes can
 * overlap. OnGUI reads the flags every frame to animate dots and pull status and progress from
 * AssetLoader. Update eases the background shader's intensity toward the target that
 * SetLoadingSceneProgress sets. Awake stores the instance in a static field and deactivates the
 * object, so Instance stays null until the component has awoken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using App;

/// <summary>
/// An empty menu path keeps this component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class LoadingWinBaseInternal : MonoBehaviour {
    // Variables
    // Loading Scene
    public GameObject            LoadingSceneObj;
    public RawImage              SceneLogo;
    public RawImage              SceneBackground;
    public Text                  SceneDescription;
    public Text                  SceneName;

    public Text                  LoadingSceneInfo;
    public Text                  LoadingSceneStatus;

    public GameObject            SpaceLogoObj;
    public GameObject            SpaceGridLogoObj;
    public GameObject            OriginalProgressObj;
    public Sprite                LoadedImage;
    public Sprite                NotLoadedImage;
    public Sprite                DefaultLogoImage;

    public GameObject            LoadingWinObj;
    public Text                  TitleText;
    public Text                  HelpTipText;

    public GameObject            ModalWinBgObj;

    // Download Bar
    public GameObject            LoadingFileObj;
    public Text                  LoadingFileText;
    private List<Image>          _loadingSceneProgress = new List<Image>();

    private bool                 _isLoggingIn  = false;
    private bool                 _isLoadingScene = false;
    private bool                 _isLoadingWin = false;
    private bool                 _isLoadingFile = false;

    /// <summary>
    /// Refreshed from AssetLoader on each OnGUI pass while the download meter is shown.
    /// </summary>
    private int                  _downloadCount;

    /// <summary>
    /// Show clears this. OnGUI replaces any "..." in it with the animated dots; an empty value
    /// falls back to the translated "GeneralLoading" text.
    /// </summary>
    public static string                CurrentStatus;

    //variable for progress bar
    private int _currentProgress;
    //
    // Private instance members
    //
    protected static LoadingWinBaseInternal _self = null;

    //Getters and Setters
    public static LoadingWinBaseInternal Instance {
         // Set only in Awake, so this returns null before the component has awoken.
         get {
            return _self;
        }
    }

    public bool IsLoadingFile {
        get { return _isLoadingFile; }
    }

    //
    // Public instance functions
    //
    public void ShowLoggingInUI() {
        _isLoggingIn = true;
        // OnGUI repeats this text with animated dots into LoadingSceneStatus while _isLoggingIn is
        // set.
        SceneName.text                  = Translation.Get("GeneralLoggingIn");
        LoadingSceneInfo.text           = "";
        LoadingSceneStatus.text         = "";

        SceneDescription.text           = "";

        SceneLogo.gameObject.SetActive(false);

        gameObject.SetActive(true);
        // Moving the overlay to last sibling draws it above the other UI under the same parent.
        transform.SetAsLastSibling();
        LoadingSceneObj.SetActive(true);
    }

    /// <summary>
    /// Logo choice: a passed Texture2D wins. Otherwise a logoPath ending in .jpg or .png, in any
    /// case such as "Logo.PNG", is loaded asynchronously and stays hidden until it arrives. Any
    /// other path, null included, shows DefaultLogoImage. The default "empty" hides the logo.
    /// </summary>
    public void ShowLoadingSceneUI(string sceneName, string backgroundPath="", string logoPath="empty", Texture2D logo=null, string extendedInfo=null) {
        if (SpaceLogoObj != null) {
            // When both objects are set, exactly one is shown, split at grid ID 200: ID 200 shows
            // SpaceLogoObj and ID 201 shows SpaceGridLogoObj.
            SpaceLogoObj.SetActive(Session.Grid.ID <= 200);
        }

        if (SpaceGridLogoObj != null) {
            SpaceGridLogoObj.SetActive(Session.Grid.ID > 200);
        }

        _isLoggingIn = false;
        _isLoadingScene = true;
        SceneName.text                  = sceneName.ToUpperInvariant();
        SceneLogo.texture               = logo;
        SceneLogo.gameObject.SetActive(true);
        LoadingSceneInfo.text           = "";
        LoadingSceneStatus.text         = "";

        SceneDescription.text           = extendedInfo != null ? extendedInfo : "";

        if (logo != null) {
            // The RawImage is sized to the texture's pixel dimensions so the logo is not
            // stretched.
            SceneLogo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, logo.width);
            SceneLogo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, logo.height);
        } else {// use default
            // logoPath with filename
            if (!string.IsNullOrEmpty(logoPath) && ( logoPath.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || logoPath.EndsWith(".png", StringComparison.OrdinalIgnoreCase))) {
                SceneLogo.gameObject.SetActive(false);
                Debug.Log($"Loading scene logo image {logoPath}");
                // The callback sizes the image to the downloaded texture before showing it.
                AssetLoader.Texture2DFromURLCache(logoPath, (Texture2D d) => {
                    SceneLogo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, d.width);
                    SceneLogo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, d.height);
                    SceneLogo.texture = d;
                    SceneLogo.gameObject.SetActive(true);
                }, false, true, true);
            } else {
                if (logoPath != "empty") {
                    SceneLogo.texture = DefaultLogoImage.texture;
                    SceneLogo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultLogoImage.textureRect.width);
                    SceneLogo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, DefaultLogoImage.textureRect.height);
                } else {
                    SceneLogo.gameObject.SetActive(false);
                }
            }
        }

        // Resetting to 1 stops a fade from an earlier scene carrying over. Once the background
        // texture arrives, the tween fades this from 1 to 0 over 0.5 seconds.
        SceneBackground.material.SetFloat("_BgIntensity", 1.0f);
        if (!string.IsNullOrEmpty(backgroundPath)&& ( backgroundPath.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || backgroundPath.EndsWith(".png", StringComparison.OrdinalIgnoreCase))){
            Debug.Log($"Loading scene preview image {backgroundPath}");
            AssetLoader.Texture2DFromURLCache(backgroundPath, (Texture2D d) => {
                #pragma warning disable 0219
                LTDescr tween = LeanTween.value(gameObject, (float f) => {
                    SceneBackground.material.SetFloat("_BgIntensity", f);
                }, 1.0f, 0f, 0.5f);
                #pragma warning restore 0219
                SceneBackground.texture = d;
            }, false, true, true);
        }

        // With _currentProgress at 0, the SetLoadingSceneProgress call below takes its first-call
        // branch. That branch snaps the intensity to 1 and marks the bar indeterminate.
        _currentProgress = 0;
        IsIndeterminate = false;
        SetLoadingSceneProgress(0);

        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        LoadingSceneObj.SetActive(true);
        // Re-arms the one-time tween that OnGUI starts on the first frame of a download.
        firstUnpack = true;
    }

    public void HideLoadingSceneUI() {
        _isLoggingIn = false;
        _isLoadingScene = false;
        LoadingSceneObj.SetActive(false);
        // The root stays active if another mode, such as the download meter, is still showing.
        gameObject.SetActive(_isLoggingIn || _isLoadingWin || _isLoadingFile || _isLoadingScene);
    }

    public void SetLoadingSceneMessage(string message) {
        LoadingSceneInfo.text = message;
    }

    public void Show(bool isModalWindow=false) {
        CurrentStatus = "";

        _isLoadingWin = true;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        LoadingWinObj.SetActive(_isLoadingWin);

        // Unity's integer Random.Range excludes its maximum. With NumHelpTips of 5, the keys run
        // from HelpTips1 to HelpTips4.
        string randomHelpTipKey = $"HelpTips{UnityEngine.Random.Range(1, Constants.NumHelpTips)}";
        HelpTipText.text = Translation.Get(randomHelpTipKey);

        // The modal backdrop is shown only when the caller asks for a modal window.
        ModalWinBgObj.SetActive(isModalWindow);
    }

    public void Hide() {
        _isLoadingWin = false;
        LoadingWinObj.SetActive(_isLoadingWin);

        ModalWinBgObj.SetActive(false);

        gameObject.SetActive(_isLoggingIn || _isLoadingWin || _isLoadingFile || _isLoadingScene);
    }

    public void ShowDownloadMeter() {
        _isLoadingFile = true;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        LoadingFileObj.SetActive(true);
    }

    public void HideDownloadMeter() {
        _isLoadingFile = false;
        LoadingFileObj.SetActive(false);
        gameObject.SetActive(_isLoggingIn || _isLoadingWin || _isLoadingFile || _isLoadingScene);
    }

    public void Awake() {
        _self = this;
        // Starts hidden; each Show method turns the object back on.
        gameObject.SetActive(false);
    }

    public void Update()
    {
        if (SceneBackground.gameObject.activeInHierarchy) {
            // Real time since startup keeps the shader's animation running regardless of
            // Time.timeScale.
            SceneBackground.material.SetFloat("_T", Time.realtimeSinceStartup);

            if (LoadingIntensity != LoadingCurrentValue) {
                // Moves 0.1 per second. Going from 1 to a target of 0.2 takes about 8 seconds.
                float newIntensity = Mathf.MoveTowards(LoadingCurrentValue, LoadingIntensity, Time.deltaTime * 0.1f);
                SceneBackground.material.SetFloat("_Intensity", newIntensity);
                LoadingCurrentValue = newIntensity;
            }
        }
    }

    private bool firstUnpack;

    void OnGUI()
    {
        // Run animated dots
        if (_isLoggingIn) {
            // Repeat(t*1.5, 4) floored gives 0 to 3 dots, a full cycle every 4/1.5 ≈ 2.7 seconds.
            string s = new string('.', Mathf.FloorToInt(Mathf.Repeat(Time.realtimeSinceStartup * 1.5f, 4)));
            // Padding to three characters keeps the text width steady as the dot count changes.
            s += new string(' ', 3 - s.Length);
            LoadingSceneStatus.text = $"{SceneName.text}{s}";
        }

        if (_isLoadingScene) {
            string s = new string('.', Mathf.FloorToInt(Mathf.Repeat(Time.realtimeSinceStartup * 1.5f, 4)));
            s += new string(' ', 3 - s.Length);

            if (AssetLoader.isDownloading) {
                if(firstUnpack){
                    firstUnpack = false;
                    #pragma warning disable 0219
                    LTDescr tween = LeanTween.value(gameObject, (float f) => {
                    }, 0.0f, 1.0f, 0.7f);
                    #pragma warning restore 0219
                }
                LoadingSceneStatus.text = $"{AssetLoader.statusText}{s}";

                if (AssetLoader.currentOperation != null) {
                    // The current operation's progress is scaled by 0.8 and added to
                    // downloadProgress. For example, 0.5*0.8 + 0.1 = 0.5 sets the intensity target
                    // to 0.5.
                    SetLoadingSceneProgress(AssetLoader.currentOperation.progress * 0.8f + AssetLoader.downloadProgress);
                } else if (AssetLoader.currentDownload != null) {
                    SetLoadingSceneProgress(AssetLoader.currentDownload.progress() * 0.8f + AssetLoader.downloadProgress);
                } else if (AssetLoader.downloadProgress >= 1.0f) {
                    if (!IsIndeterminate) {
                        IsIndeterminate = true;
                    }
                } else {
                    SetLoadingSceneProgress(AssetLoader.downloadProgress);
                }
            } else {
                // Outside a download, the loader's own status text is used, with "..." swapped for
                // the dots.
                LoadingSceneStatus.text = AssetLoader.GetStatusText().Replace("...", s);

                if (AssetLoader.GetProgress() >= 1.0f) {
                    if (!IsIndeterminate) {
                        IsIndeterminate = true;
                    }
                } else {
                    SetLoadingSceneProgress(AssetLoader.GetProgress());
                }
            }   
        }

        if (_isLoadingWin) {
            string s = new string('.', Mathf.FloorToInt(Mathf.Repeat(Time.realtimeSinceStartup * 1.5f, 4)));
            if (string.IsNullOrEmpty(CurrentStatus)) {
                TitleText.text = Translation.Get("GeneralLoading") + $"{s}";
            } else {
                TitleText.text = CurrentStatus.Replace("...", s);
            }
        }

        if (_isLoadingFile) {
            _downloadCount = AssetLoader.GetDownloadCount();
            // Only counts above 1 add the plural "s". Three items at progress 0.456 show "Loading
            // 3 items (46%)".
            LoadingFileText.text = "Loading " + _downloadCount + " item" + ((_downloadCount > 1) ? "s" : "") + " ("+Mathf.RoundToInt(AssetLoader.GetProgress()*100)+ "%)";
        }
    }

    #pragma warning disable 0169
    /// <summary>
    /// LoadingIntensity is the target and LoadingCurrentValue the value last sent to the shader.
    /// Update moves the latter toward the former.
    /// </summary>
    private float LoadingIntensity;
    private float LoadingCurrentValue;
    /// <summary>
    /// Set by ShowLoadingSceneUI, OnGUI and SetLoadingSceneProgress.
    /// </summary>
    private bool IsIndeterminate;
    #pragma warning restore 0169
    /// <summary>
    /// The first call after _currentProgress is reset ignores its argument and snaps the target,
    /// the current value and the shader intensity to 1. Later positive values set the target to 1 -
    /// progress, clamped: 0.25 gives 0.75 and 1.3 gives 0. Zero or negative values only mark the
    /// bar indeterminate.
    /// </summary>
    private void SetLoadingSceneProgress(float progress = 0f)
    {
        if (_currentProgress == 0) {
            IsIndeterminate = true;
            _currentProgress = 1;
            LoadingIntensity = 1f;
            LoadingCurrentValue = 1f;
            
            SceneBackground.material.SetFloat("_Intensity", 1.0f);
        } else if (progress > 0) {
            LoadingIntensity = Mathf.Clamp01(1.0f - progress);
            IsIndeterminate = false;
        } else {
            if (!IsIndeterminate) {
                IsIndeterminate = true;
            }
        } 
    }
}
