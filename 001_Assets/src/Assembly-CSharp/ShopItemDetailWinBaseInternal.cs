/*
 * Shows the detail window for one shop item and lets the player pick a pattern and buy the item by
 * Mios or Gold. Show fills the texts, prices and rating, and for clothing fetches the patterns
 * once, selects the first and builds the pattern buttons. OnSelectPattern either drives a live 3D
 * preview, for clothing that fits the avatar, or swaps in a 2D preview image. The live preview
 * loads the player's avatar into the SpecialFX layer and renders it through its own orbit camera
 * into a RenderTexture shown in PreviewImg; TearDownPreviewer, run from Hide, destroys all of it.
 * Buying opens a confirm dialog whose BuyRequest.Confirm sends the item and the chosen pattern ID.
 */
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using System.Collections.Generic;
using System.Linq;
using System;
using ValviVik.Teldevik;
using App;
using System.Xml;

/// <summary>
/// 
/// This class is for 'Shop Item Detail Window', Please refer to 'ShopItemDetailCanvas' prefab located in Prefabs folder
/// 
/// </summary>
[AddComponentMenu("")]
public partial class ShopItemDetailWinBaseInternal : MonoBehaviour
{
    public RectTransform ShopItemDetailWinRect;
    public RawImage PreviewImg;
    public Text TitleTxt, NameTxt, BrandTxt;
    public Text DescriptionTxt;
    public Text MiosPriceTxt, GoldPriceTxt;
    public GameObject OriginalPatternObj;
    public RectTransform PatternContentRect;
    public GridLayoutGroup PatternGLG;
    public Text RateTxt;
    public List<GameObject> StarList = new List<GameObject>();
    public Button BuyByMiosBtn, BuyByGoldBtn;
    
    private PlayerInventoryItem _shopItem;
    private GameItemPattern _shopPattern;
    
    /// <summary>
    /// Pattern buttons are kept and reused across Show calls: DisplayPatterns reinitialises as many
    /// as it needs and hides the rest.
    /// </summary>
    private List<PatternItemBaseInternal> _patternItems = new List<PatternItemBaseInternal>();

    ///
    /// Clothing Preview
    ///
    
    public PreviewControlBaseInternal PreviewControl;
    public GameObject CameraFocusPanelObj;
    public GameObject CameraPositionPanelObj;

    protected RenderTexture Previewer;
    protected Camera PreviewerCamera;
    protected Transform PreviewerRotation;

    /// <summary>
    /// Null means no avatar preview exists; InitClothingPreviewer builds the preview only then, and
    /// TearDownPreviewer sets this back to null.
    /// </summary>
    protected AvatarLoaderBaseInternal ClothingPreviewAvatar;
    protected GameObject ClothingPreviewItem;
    protected Material ClothingPreviewMaterial;

    /// <summary>
    /// The pattern is stored in _shopPattern in both branches so that a later purchase uses it.
    /// </summary>
    protected void InitClothingPreviewer(PlayerInventoryItem item, GameItemPattern pattern = null)
    {
        PreviewContext context = new PreviewContext();
        context.Owner = this;
        context.Item = item;
        context.Pattern = pattern;
        _shopPattern = pattern;
        if (ClothingPreviewAvatar == null)
        {
            // On first use, loads the session avatar on a new object forced into SpecialFX, the
            // only layer the preview camera renders, showing a loading status; the loaded avatar
            // is handed to context.OnAvatarLoaded.
            GameObject go = new GameObject();            
            ClothingPreviewAvatar = go.AddComponent<AvatarLoaderBaseInternal>();
            ClothingPreviewAvatar.ForceLayer = LayerMask.NameToLayer("SpecialFX");

            LoadingWinBaseInternal.Instance.Show(false);
            LoadingWinBaseInternal.CurrentStatus = Translation.Get("ShopLoadingClothing") + "...";
            ClothingPreviewAvatar.LoadAvatar(Session.AvatarID, context.OnAvatarLoaded, false);

            // Init preview camera.
            InitPreviewer(ClothingPreviewAvatar.gameObject);
        }
        else
        {
            // Once the avatar is loaded, a pattern with a positive ID only recolours
            // ClothingPreviewMaterial from the pattern's colours, with no reload; a null pattern
            // or a non-positive ID changes nothing.
            if (pattern != null && pattern.PatternID > 0)
            {
                LoadingWinBaseInternal.Instance.Show();
                LoadingWinBaseInternal.CurrentStatus = Translation.Get("ShopLoadingClothingPattern") + "...";
                ClothesCustomisationData data = new ClothesCustomisationData();
                data.CopyFromPattern(pattern);
                ShaderHelpers.SetColoursForMaterial(ClothingPreviewMaterial, data, false, false);
                LoadingWinBaseInternal.Instance.Hide();
            }
        }
    }
    
    protected void InitPreviewer(GameObject x)
    {
        // Destroy previously configured camera
        if (PreviewerCamera != null)
        {
            DestroyObject(PreviewerCamera.gameObject);
            PreviewerCamera = null;
        }
        if (Previewer != null)
        {
            // Releasing frees the texture's GPU memory, and clearing the references lets these
            // checks pass cleanly on the next call, so repeated calls leave only one preview rig.
            Previewer.Release();
            Previewer = null;
        }
        if (PreviewerRotation != null)
        {
            Destroy(PreviewerRotation.gameObject);
            PreviewerRotation = null;
        }

		// The whole avatar hierarchy is moved to SpecialFX so that the preview camera's culling
		// mask sees it.
		TransformUtils.SetLayerRecursively(x, LayerMask.NameToLayer("SpecialFX"));

        // setup pivot to use for camera clothing orbit
        float height = Session.CharacterData.Appearance.Details.Appearance.Height;
        GameObject target = x;
        GameObject go = new GameObject("Inworld Shop - Preview Camera");
        
		PreviewerCamera = go.AddComponent<Camera>();

        // Init camera preview setting
        ShopItemDetailWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (Screen.height - 20) / UIManager.CanvasScaleFactor);
        // The window grows to the screen size less a 20 pixel margin, converted to canvas units.
        ShopItemDetailWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (Screen.width - 20) / UIManager.CanvasScaleFactor);
        // The texture is the screen less 276 by 100 pixels, divided by the canvas scale: at
        // 1920x1080 and scale 1 that gives 1644x980, with a 24-bit depth buffer and half-float
        // ARGB.
        Previewer = new RenderTexture((int)((Screen.width - 276) / UIManager.CanvasScaleFactor), (int)((Screen.height - 100) / UIManager.CanvasScaleFactor), 24, RenderTextureFormat.ARGBHalf);
		PreviewerCamera.gameObject.AddComponent<RemoveAlphaCameraBaseInternal>();
        PreviewerCamera.targetTexture = Previewer;
        PreviewerCamera.cullingMask = LayerMask.GetMask("SpecialFX");
        PreviewerCamera.clearFlags = CameraClearFlags.SolidColor;
        PreviewerCamera.backgroundColor = new Color32(32, 99, 141, 255);
        PreviewerCamera.nearClipPlane = 0.2f;
        PreviewerCamera.farClipPlane = 50;
        PreviewerCamera.fieldOfView = 50;
        // Aspect uses the unscaled screen sizes, so at 1920x1080 it is 1644/980, about 1.68.
        PreviewerCamera.aspect = (Screen.width - 276) / ((Screen.height - 100) * 1f);

        // The main camera's highlight effect stays off while the preview exists; TearDownPreviewer
        // turns it back on.
        CameraManager.MainCamera.GetComponent<HighlightImageEffectBaseInternal>().enabled = false;

        var orbit = PreviewerCamera.gameObject.AddComponent<CameraOrbitBaseInternal>();

        GameObject pivot = new GameObject("Shop Details - Preview Pivot");
        Vector3 camPos = target.transform.position;
        Vector3 camRot = target.transform.eulerAngles;
        // The camera hangs off a pivot at the avatar's position, offset and angled in local space.
        // The pivot is turned to the avatar's yaw plus 150 degrees, so a yaw of 30 gives 180 and
        // the camera always views the avatar from the same angle relative to its facing.
        float dirAngle = camRot.y + 150;

        pivot.transform.position = camPos;

        // Because the camera is parented to the pivot, rotating the pivot orbits the camera and
        // destroying the pivot destroys the camera too.
        go.transform.parent = pivot.transform;
        go.transform.localPosition = new Vector3(2.8f, 2.07f, -2.56f);
        go.transform.localEulerAngles = new Vector3(19.37f, 56.7f, 0);

        pivot.transform.eulerAngles = new Vector3(0, dirAngle, 0);

        // Configure camera controls
        PreviewerRotation = pivot.transform;
        // PreviewControl then drives the orbit around the pivot using the avatar's height, and
        // Update calls its PreviewUpdate every frame.
        PreviewControl.InitCameraOrbit(pivot, height, orbit, 0.0f, 1.0f, 0.6f, 8.0f);


        // Apply the 'Previewer' render texture to the window
        PreviewImg.texture = Previewer;
        // The camera panels are shown only in preview mode; Show hides them again for the next
        // item.
        CameraFocusPanelObj.SetActive(true);
        CameraPositionPanelObj.SetActive(true);

        ClothingCoverage.SetCloudMat(PreviewerCamera.transform);
    }

    protected void TearDownPreviewer()
    {
        // Destroying the root removes the whole loaded avatar. The item and material references
        // are cleared with it, so the next clothing Show reloads the avatar.
        if(ClothingPreviewAvatar != null)
        {
            ClothingPreviewAvatar.CleanUPForUpdateClothWithSliders();
            Destroy(ClothingPreviewAvatar.transform.root.gameObject);
            Destroy(ClothingPreviewItem);
            ClothingPreviewAvatar = null;
            ClothingPreviewItem = null;
            ClothingPreviewMaterial = null;
        }

        if (PreviewerCamera != null)
        {
            Destroy(PreviewerCamera.gameObject);
            PreviewerCamera = null;
        }
        if (Previewer != null)
        {
            Previewer.Release();
            Previewer = null;
        }
        
        if (PreviewerRotation != null)
            Destroy(PreviewerRotation.gameObject);
            
        ClothingCoverage.HideCloudMat();
        // Restores the highlight effect that InitPreviewer disabled.
        CameraManager.MainCamera.GetComponent<HighlightImageEffectBaseInternal>().enabled = true;
    }

    ///
    /// Clothing preview ends
    ///


    /// <summary>
    /// This method is for displaying 'ShopItemDetailWin'.
    /// </summary>
    public void Show(PlayerInventoryItem info)
    {
        // Each Show resets the window to 770x594 and hides the camera panels; InitPreviewer
        // enlarges the window again only when it builds a live preview.
        ShopItemDetailWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 594);
        ShopItemDetailWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 770);
        CameraFocusPanelObj.SetActive(false);
        CameraPositionPanelObj.SetActive(false);
        _shopItem = info;

        TitleTxt.text = NameTxt.text = info.Name;
        BrandTxt.text = info.Brand;
        // SizeKB is shown in megabytes with the culture's N format, two decimals by default: 2560
        // KB gives 2.50MB.
        DescriptionTxt.text = "Size: " + ((float)info.SizeKB / 1024).ToString("N") + "MB\n"
                             + info.Description;
        MiosPriceTxt.text = info.MiosPrice < 0 ? "-" : info.MiosPrice.ToString();
        GoldPriceTxt.text = info.GoldPrice < 0 ? "-" : info.GoldPrice.ToString();
        // Buying by Mios needs a price of 0 or more and enough Silver; buying by Gold only needs a
        // price.
        BuyByMiosBtn.interactable = info.MiosPrice >= 0 && Session.Silver >= info.MiosPrice;
        BuyByGoldBtn.interactable = info.GoldPrice >= 0;

        // Shows the icon first, replaced by the preview URL image when one is given.
        PreviewImg.texture = info.Icon2D;
		if (!string.IsNullOrEmpty(info.Preview))
			PreviewImg.texture = AssetLoader.Texture2DFromUrl(AppBootstrap.GetAssetUrl(info.Preview), false, false);

        if (_shopItem.Type == "InventoryClothing")
        {
            LoadingWinBaseInternal.Instance.Show(false);

            Debug.Log("Loading clothing variations...");
            LoadingWinBaseInternal.CurrentStatus = "Getting Variations...";
            // Patterns are requested once per item and cached on _shopItem.Patterns, so reopening
            // the item skips the request. Either way, the first pattern, or null when there are
            // none, is selected before the buttons are built.
            if(_shopItem.Patterns == null)
            {
                Debug.Log("Don't have any patterns, requesting...");
                AppBootstrap.GetAsset(info.ItemID, p => {
                    
                    LoadingWinBaseInternal.Instance.Hide();
                    
                    _shopItem.Patterns = p;
                    if (_shopItem.Patterns.Count > 0)
                        OnSelectPattern(_shopItem.Patterns.First());
                    else
                        OnSelectPattern(null);
                    DisplayPatterns();
                });
            }
            else
            {
                LoadingWinBaseInternal.Instance.Hide();

                if (_shopItem.Patterns.Count > 0)
                    OnSelectPattern(_shopItem.Patterns.First());
                else
                    OnSelectPattern(null);
                DisplayPatterns();
            }
        }
        else
        {
            DisplayPatterns();
        }

		///
		/// Update Rate
		///
		
		// Calculate star counts
		float rateAverage = info.RateNumber > 0 ? (((float)info.RateScore) / ((float)info.RateNumber)) : 5.0f;
        // The average is score divided by count, or 5.0 when the item is unrated. Stars with an
        // index below it are shown: a score of 14 over 4 ratings gives 3.5, so stars 0 to 3
        // appear.
        for (int i = 0; i < StarList.Count; i++)
            StarList[i].SetActive(i < rateAverage);

		// Set rate text
		RateTxt.text = Translation.Get("ShopItemDetailRate", new string[] { rateAverage.ToString("N1"), info.RateNumber.ToString() }); 

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Hiding also tears down the preview, so its avatar, camera and texture do not linger
        // while the window is closed.
        gameObject.SetActive(false);
        LoadingWinBaseInternal.Instance.Hide();

        TearDownPreviewer();
    }

    /// <summary>
    /// This method is for displaying pattern items.
    /// </summary>
    public void DisplayPatterns()
    {
        //Add Active Pattern items if needed
        GameItemPatterns patterns = _shopItem.Patterns;

        int index = 0;
        if (patterns != null && patterns.Count > 0)
        {
            for (int i = 0; i < patterns.Count; i++, index++)
            {
                if (index < _patternItems.Count)
                    _patternItems[index].Init(patterns[i], OnSelectPattern);
                else
                    AddPatternItem(patterns[i]);
            }
        }
        // The height fits the rows: (cell height + spacing) times (index / constraintCount + 1).
        // Example: 7 patterns in 3 columns with cell 100 and spacing 10 gives 7/3+1 = 3 rows, so
        // 330. With no patterns, one row is still reserved.
        PatternContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (PatternGLG.cellSize.y + PatternGLG.spacing.y) * ((index / PatternGLG.constraintCount) + 1));

        //Hide Pattern items if needed.
        for (; index < _patternItems.Count; index++)
            _patternItems[index].gameObject.SetActive(false);
    }

    /// <summary>
    /// This method is 'Buy using gold' button's onClick listener.
    /// </summary>
    public void BuyItemByGold()
    {
        BuyItem(false);
    }

    /// <summary>
    /// This method is 'Buy using mios' button's onClick listener.
    /// </summary>
    public void BuyItemByMios()
    {
        BuyItem();
    }

    void Update()
    {
        // Feeds orbit camera input every frame; it is called unconditionally, so PreviewControl
        // must be assigned.
        PreviewControl.PreviewUpdate();
    }

    /// <summary>
    /// This method is for adding new pattern item.
    /// </summary>
    /// <param name="pattern"></param>
    private void AddPatternItem(GameItemPattern pattern)
    {
        // Clones the template under the same parent, keeping local layout, then copies its world
        // position; clones without a PatternItemBaseInternal are not tracked.
        GameObject item = Instantiate(OriginalPatternObj);
        item.transform.SetParent(OriginalPatternObj.transform.parent, false);
        item.transform.position = OriginalPatternObj.transform.position;
        PatternItemBaseInternal script = item.GetComponent<PatternItemBaseInternal>();
        if (script != null)
        {
            script.Init(pattern, OnSelectPattern);
            _patternItems.Add(script);
        }
    }

    private void OnSelectPattern(GameItemPattern gameItemPattern)
    {
        // Only clothing that fits any skeleton (0) or the avatar's own skeleton gets the live
        // preview. Everything else shows a 2D image, preferring PreviewURL, then IconURL, then a
        // built-in missing-item texture; a null pattern is ignored on that path.
        if (_shopItem.Type == "InventoryClothing"
            && (_shopItem.Skeleton == 0 || _shopItem.Skeleton == Session.AvatarSkeleton))
        {
            InitClothingPreviewer(_shopItem, gameItemPattern);
        }
        else
        {
            if (gameItemPattern == null)
                return;
            _shopPattern = gameItemPattern;
            string preview = !string.IsNullOrEmpty(gameItemPattern.PreviewURL) ? gameItemPattern.PreviewURL : gameItemPattern.IconURL;
            if (!string.IsNullOrEmpty(preview))
                PreviewImg.texture = AssetLoader.Texture2DFromUrl(AppBootstrap.GetAssetUrl(preview), false, false);
            else
                PreviewImg.texture = AssetLoader.Texture2DFromResources("Interface/MissingInventoryItem");
        }
    }

    /// <summary>
    /// This method is for buying current shop item using mios || gold.
    /// </summary>
    private void BuyItem(bool buyByMios = true)
    {
        BuyRequest request = new BuyRequest();
        request.Owner = this;
        request.ByMios = buyByMios;
        // The unchosen currency is sent as -1 so the dialog shows one price, and the dialog icon
        // is the chosen pattern's icon when there is one.
        int price_mios = request.ByMios ? _shopItem.MiosPrice : -1;
        request.GoldPrice = request.ByMios ? -1 : _shopItem.GoldPrice;

        ConfirmWinBaseInternal.Instance.Show(request.Confirm, null,
        "", "", Translation.Get("ButtonContinue"), Translation.Get("NoThanks"),
        _shopItem.Name, price_mios, request.GoldPrice,
        _shopPattern == null ? _shopItem.Icon : _shopPattern.IconURL);
    }

    private sealed partial class PreviewContext
    {
        public ShopItemDetailWinBaseInternal Owner;
        public PlayerInventoryItem Item;
        public GameItemPattern Pattern;
    }

    [Serializable]
    private sealed class SlotFilters
    {
        public static Func<ValidClothingSlots, bool> ChestSlotFilter;
        public static Func<ValidClothingSlots, bool> PelvisSlotFilter;
        public static Func<ValidClothingSlots, bool> ChestSlotFilterAlt;
        public static Func<ValidClothingSlots, bool> PelvisSlotFilterAlt;
        public static Func<ValidClothingSlots, bool> CostumeSlotFilter;
        public static readonly SlotFilters Instance = new SlotFilters();

        internal bool IsChestSlot(ValidClothingSlots slot)
        {
            return slot == ValidClothingSlots.Chest || slot == ValidClothingSlots.UpperChest;
        }

        internal bool IsPelvisSlot(ValidClothingSlots slot)
        {
            return slot == ValidClothingSlots.Pelvis;
        }

        internal bool IsChestSlotAlt(ValidClothingSlots slot)
        {
            return slot == ValidClothingSlots.Chest || slot == ValidClothingSlots.UpperChest;
        }

        internal bool IsPelvisSlotAlt(ValidClothingSlots slot)
        {
            return slot == ValidClothingSlots.Pelvis;
        }

        internal bool IsCostumeSlot(ValidClothingSlots slot)
        {
            return slot == ValidClothingSlots.Costume;
        }
    }

    private sealed partial class BuyRequest
    {
        public ShopItemDetailWinBaseInternal Owner;
        public bool ByMios;
        public int GoldPrice;
    }

    private sealed partial class BuyRequest
    {
        // Buys the shown item (in the chosen pattern) by Mios or by Gold.
        public void Confirm()
        {
            PlayerInventoryItem item = Owner._shopItem;
            LoadingWinBaseInternal.Instance.Show();
            // !ByMios is the pay-by-Gold flag; the last argument sends the chosen pattern ID, or 0
            // when no pattern was chosen.
            AppBootstrap.BuyItem<XmlNode, XmlNode>(item.ItemID, !ByMios, null, response =>
            {
                LoadingWinBaseInternal.Instance.Hide();
                HintManager.Show("Item Bought", "You've bought " + response.GameItem.Name, Constants.NoticeType.Info);
                UIBaseInternal.RefreshBalance();
                Session.Inventory.AddPurchasedItem(response);
            }, error =>
            {
                LoadingWinBaseInternal.Instance.Hide();
                HintManager.Show(item.Name, error.Message, Constants.NoticeType.Error);
            }, "", Owner._shopPattern == null ? 0 : Owner._shopPattern.PatternID);
        }
    }
}
