/*
 * Runs a single in-world shop window that shows a product's details and offers purchase with
 * either of two prices. Show displays placeholder text at once, then fills in the real details
 * when the inventory request calls back. When given an object to focus on, it also builds a
 * turntable preview: a camera on a pivot renders that object into a texture shown in the window.
 * The buy buttons open a confirmation dialog before purchasing the current product, and Close
 * tears the preview down and restores the main UI.
 */
using System.Xml;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An empty menu path keeps this component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class InworldShopWinBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Set on each Show; the buy callback reads it when the purchase is confirmed, not when the
    /// button listener was made.
    /// </summary>
    protected int CurrentProductID;

    /// <summary>
    /// Assigned in Awake, so the last instance to wake wins; all UI lookups go through it rather
    /// than through this.
    /// </summary>
    protected static InworldShopWinBaseInternal MainPrefab;
    /// <summary>
    /// Sized to the main camera's pixel dimensions and released in TearDownPreviewer.
    /// </summary>
    protected RenderTexture Previewer;
    protected Camera PreviewerCamera;
    /// <summary>
    /// The pivot's transform; a non-null value is how other methods tell that a preview is active.
    /// </summary>
    protected Transform PreviewerRotation;
    protected Bounds PreviewerBounds;
    
    /// <summary>
    /// A 2x2 texture shown as the brand icon when a product has no brand icon.
    /// </summary>
    protected Texture2D InvisibleTexture;

    /// <summary>
    /// The camera is a child of a pivot placed at the target, so rotating the pivot about the up
    /// axis orbits the camera around the object.
    /// </summary>
    protected void InitPreviewer(GameObject x)
    {
        // Moves the object and its children onto the layer that the preview camera's culling mask
        // alone renders.
        TransformUtils.SetLayerRecursively(x, UnityEngine.LayerMask.NameToLayer("SpecialFX"));
        var subCamera = new UnityEngine.GameObject("Inworld Shop - Preview Camera");
        PreviewerCamera = subCamera.AddComponent<UnityEngine.Camera>();

        // 24-bit depth buffer with an alpha channel, so the cleared transparent background stays
        // transparent in the UI.
        Previewer = new RenderTexture(CameraManager.MainCamera.pixelWidth, CameraManager.MainCamera.pixelHeight, 24, RenderTextureFormat.ARGB32);
        PreviewerCamera.targetTexture = Previewer;
        PreviewerCamera.cullingMask = UnityEngine.LayerMask.GetMask(new string[] { "SpecialFX" }); //Only see player and stuff related
        PreviewerCamera.clearFlags = UnityEngine.CameraClearFlags.SolidColor; //Clear to the background colour
        PreviewerCamera.backgroundColor = new UnityEngine.Color(0, 0, 0, 0); // Empty background
        PreviewerCamera.nearClipPlane = 0.2f; // Important to get the avatar in good focus
        PreviewerCamera.farClipPlane = 50f;  // And this one is just for good measure
        PreviewerCamera.fieldOfView = 50.0f; // A little closer

        var cameraPivot = new UnityEngine.GameObject("Inworld Shop - Preview Pivot");
        var cameraTarget = x.transform.position;
        var oldRotation = x.transform.eulerAngles;
        // For example, an object with yaw 30 gives the pivot a yaw of 180.
        float startingRotation = oldRotation.y + 150.0f;

        cameraPivot.transform.position = cameraTarget;
        // Parenting before setting the local offset makes that offset relative to the pivot.
        subCamera.transform.parent = cameraPivot.transform;
        subCamera.transform.localPosition = new UnityEngine.Vector3(2.8f, 2.07f, -2.56f); // Forward and to right
        subCamera.transform.localEulerAngles = new UnityEngine.Vector3(23.0f, 300.0f, 0.0f); // Camera is facing away

        cameraPivot.transform.eulerAngles = new UnityEngine.Vector3(0, startingRotation, 0);

        this.PreviewerRotation = cameraPivot.transform;

        // Takes the bounds of the first collider found in the object or its children, otherwise
        // bounds from ObjectSpawner.FillArray.
        var collider = x.GetComponentInChildren<UnityEngine.Collider>();
        if(collider)
        {
            PreviewerBounds = collider.bounds;
        }
        else
        {
            PreviewerBounds = ObjectSpawner.FillArray(x);
        }

        // Switches to the fixed camera, whose transform Update keeps on the preview camera.
        CameraManager.SwitchToCamera(CameraType.FixedCam);
        
        // Points the window's exhibit image at the render texture.
        var exhibitImage = MainPrefab.transform.Find("Exhibit/Image");
        exhibitImage.GetComponent<RawImage>().texture = Previewer;
    }
    
    /// <summary>
    /// Each frame while a preview exists, copies the preview camera's pose onto the fixed camera so
    /// both view from the same spot.
    /// </summary>
    public void Update()
    {
        if(PreviewerRotation != null)
        {
            CameraManager.FixedTransform.position = PreviewerCamera.transform.position;
            CameraManager.FixedTransform.rotation = PreviewerCamera.transform.rotation;
        }
    }

    /// <summary>
    /// Safe to call when no preview exists; Show calls it first so repeated calls do not stack
    /// pivots.
    /// </summary>
    protected void TearDownPreviewer()
    {
        if(this.Previewer != null)
        {
            Previewer.Release();
            this.Previewer = null;
        }

        if(PreviewerRotation != null)
        {
            CameraManager.SwitchToCamera(CameraType.PlayerCam);
            // Destroying the pivot also destroys its child preview camera.
            Destroy(this.PreviewerRotation.gameObject);
        }
    }

    public void Init()
    {

    }

    /// <summary>
    /// The window starts inactive and is only activated by the private Show.
    /// </summary>
    public void Awake()
    {
        MainPrefab = this;
        gameObject.SetActive(false);
        this.InvisibleTexture = new Texture2D(2, 2, TextureFormat.ARGB32, mipmap: false);
    }

    public void Initialise()
    {
        this.InvisibleTexture = new Texture2D(2, 2, TextureFormat.ARGB32, mipmap: false);
        // Four pixels, all transparent black; Apply uploads them to the texture.
        this.InvisibleTexture.SetPixels32(new UnityEngine.Color32[] {
            new UnityEngine.Color32(0, 0, 0, 0),
            new UnityEngine.Color32(0, 0, 0, 0),
            new UnityEngine.Color32(0, 0, 0, 0),
            new UnityEngine.Color32(0, 0, 0, 0),
        });
        this.InvisibleTexture.Apply();
    }

    /// <summary>
    /// Builds a preview only when a focus object is given and the avatar has no focus.
    /// </summary>
    public void Show(int productId, UnityEngine.GameObject focus = null)
    {
        TearDownPreviewer();

        if(focus != null && !AvatarFeatures.HasFocus())
        {
            InitPreviewer(focus);
        }

        // Prices of -1 hide both buy buttons while the details load.
        this.Show(productId,"Loading...", "", "", "Loading...", "Just a moment", -1, -1);
        // The details arrive asynchronously through ShowFromProductID, which runs the same layout
        // again with real values.
        Session.Inventory.RequestStoreItemDetails(productId, ShowFromProductID);
    }

    private void ShowFromProductID(GameItem<XmlNode, XmlNode> gameItem)
    {
        this.Show(gameItem.ItemID, gameItem.Name, gameItem.Brand, gameItem.BrandIcon, gameItem.Category, gameItem.Description, gameItem.Price, gameItem.CreditPrice);
    }

    /// <summary>
    /// Does nothing while the avatar has focus; otherwise sets the product, hides the main UI and
    /// fills every field.
    /// </summary>
    private void Show(int productID, string productName, string brand, string brandIcon, string productType, string productDescription, int miosPrice, int goldPrice)
    {
        if(AvatarFeatures.HasFocus()) {
            return;
        }
        this.CurrentProductID = productID;
        UIManager.MainUI.Hide();
        InworldShopWinBaseInternal.MainPrefab.gameObject.SetActive(true);

        //Setup product texture
        if(!string.IsNullOrEmpty(brandIcon))
        {
            string imageUrl = AppBootstrap.GetCategoryImageUrl(brandIcon);
            var brandImage = MainPrefab.transform.Find("Brandname/BrandIcon");

            brandImage.GetComponent<RawImage>().texture = AssetLoader.GetImage(imageUrl, false, false);
        }
        else
        {
            var brandImage = MainPrefab.transform.Find("Brandname/BrandIcon");
            // Clears any icon left from a previous product.
            brandImage.GetComponent<RawImage>().texture = this.InvisibleTexture;
        }

        //Setup up inventory stuff
        var productGO = MainPrefab.transform.Find("Productname/Text");
        var productTypeGO = MainPrefab.transform.Find("Producttype/Text");
        var productDescribeGO = MainPrefab.transform.Find("Productdecribe/Text");
        var brandnameText = MainPrefab.transform.Find("Brandname/Text");
        var milesButtonText = MainPrefab.transform.Find("MiosButton/Text");
        var goldButtonText = MainPrefab.transform.Find("GoldButton/Text");

        productGO.GetComponent<Text>().text = productName;
        brandnameText.GetComponent<Text>().text = brand;
        productTypeGO.GetComponent<Text>().text = productType;
        productDescribeGO.GetComponent<Text>().text = productDescription;
        // Price labels come from ObjectSpawner.FillArray on the integer prices.
        milesButtonText.GetComponent<Text>().text = ObjectSpawner.FillArray(miosPrice);
        goldButtonText.GetComponent<Text>().text = ObjectSpawner.FillArray(goldPrice);

        //Buttons
        var rightButton = MainPrefab.transform.Find("Exhibit/RightButton");
        var rightSWButton = rightButton.GetComponent<SWButtonBaseInternal>();
        var leftButton = MainPrefab.transform.Find("Exhibit/LeftButton");
        var leftSWButton = leftButton.GetComponent<SWButtonBaseInternal>();

        // Show runs at least twice per product, so listeners are cleared first; otherwise each
        // click would fire once for every earlier call.
        leftSWButton.onClick.RemoveAllListeners();
        leftSWButton.onClick.AddListener(() => {
            // Each click turns the pivot 10 degrees about the up axis; the right button turns it
            // the other way.
            if(this.PreviewerRotation != null) this.PreviewerRotation.Rotate(Vector3.up, 10.0f);
        });

        rightSWButton.onClick.RemoveAllListeners();
        rightSWButton.onClick.AddListener(() => {
            if(this.PreviewerRotation != null) this.PreviewerRotation.Rotate(Vector3.up, -10.0f);
        });

        var milesRelatedButton = MainPrefab.transform.Find("MiosButton");
        var goldRelatedButton = MainPrefab.transform.Find("GoldButton");

        // A price of -1 hides its button, so a product offered for one currency alone shows one
        // button.
        milesRelatedButton.gameObject.SetActive(miosPrice != -1);
        goldRelatedButton.gameObject.SetActive(goldPrice != -1);

        var onMilesClickedEvent = milesRelatedButton.GetComponent<Button>().onClick;
        var onGoldClickedEvent = goldRelatedButton.GetComponent<Button>().onClick;
        onMilesClickedEvent.RemoveAllListeners();
        onGoldClickedEvent.RemoveAllListeners();
        onGoldClickedEvent.AddListener(() => {
            BuyBtnOnClick(true, productName, goldPrice, miosPrice);
        });
        onMilesClickedEvent.AddListener(() => {
            BuyBtnOnClick(false, productName, goldPrice, miosPrice);
        });

        var closeButton = TransformUtils.FindInChildren(InworldShopWinBaseInternal.MainPrefab.gameObject, "CloseButton");
        var closeButtonEvent = closeButton.GetComponent<Button>().onClick;
        closeButtonEvent.RemoveAllListeners();
        closeButtonEvent.AddListener(Close);
    }

    /// <summary>
    /// The gold flag picks which price is charged; both prices and the name are passed to the
    /// confirmation dialog.
    /// </summary>
    public void BuyBtnOnClick(bool gold, string productName, int goldPrice, int miosPrice)
    {
        ConfirmWinBaseInternal.Instance.Show(() =>
            {
                // Runs only when the confirm action is taken; it hides the loading window on both
                // success and failure.
                Session.Inventory.BuyGameItem(CurrentProductID, (BuyGameItemResponse<XmlNode, XmlNode> response) =>
                {
                    LoadingWinBaseInternal.Instance.Hide();
                    HintManager.ShowNotification("Item Bought", $"You've bought {response.GameItem.Name}", Constants.NoticeType.Info);

                    // On success, the response is added to the inventory after the notification is
                    // shown.
                    Session.Inventory.AddPurchasedItem(response);
                },
                (GenericResponse error) =>
                {
                    LoadingWinBaseInternal.Instance.Hide();

                    InfoWinBaseInternal.Show(error.Message, "", "");
                }, gold);
            },
            null, "", "",
            Translation.Get("ButtonContinue"), Translation.Get("NoThanks"), productName, miosPrice, goldPrice, "");
    }

    /// <summary>
    /// Reverses Show: removes the preview, brings back the main UI and hides the window.
    /// </summary>
    private void Close()
    {
        TearDownPreviewer();
        UIManager.MainUI.Show();
        InworldShopWinBaseInternal.MainPrefab.gameObject.SetActive(false);
    }
}
