/*
 * Drives a clothing customisation window in which the player recolours an item and stacks decal
 * layers on it before saving. Show hides the main UI, freezes the avatar and loads the clothing
 * object asynchronously; only when that load returns is a PaintModeManager attached and stored in
 * Manager, which every colour, layer, blend and tool handler then forwards to. Decal thumbnails
 * and the layer list are rebuilt from scratch by cloning inactive template objects, so the
 * templates must stay inactive. Save composites the layers, uploads texture and thumbnail, and on
 * completion closes the window through Hide, which restores movement, camera and main UI and
 * destroys the loaded object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValviVik.Teldevik.Utility;

using App;

using SpaceUnityLib;

using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class CustomisationWinBaseInternal : PreviewControlBaseInternal
{
    /// <summary>
    /// Paint system for the loaded clothing object; null from the start of Show until the load
    /// callback runs, and again after Hide.
    /// </summary>
    public PaintModeManager Manager;

    //Tools
    public Button[] PlacementButtons;

    /// <summary>
    /// Exactly one tab is non-interactable at a time, marking the panel currently shown.
    /// </summary>
    public Button TabColors, TabOptions, TabPaint;
    public GameObject PanelColors, PanelOptions, PanelPaint;

    public ColorPickerWidgetBaseInternal ColA, ColB, ColC, ColD, ColTint;

    public Button ToolReposition, ToolRotate, ToolReproject, ToolScale;


    //Mode management

    protected InventoryClothing Clothing;
    /// <summary>
    /// Clothing object returned by the loader; Save renders the thumbnail from it and Hide destroys
    /// it, which also removes the PaintModeManager added to it.
    /// </summary>
    private GameObject TargetObject;

    //Decals
    private int _decalPage;

    public Text DecalPaginator;

    public RectTransform DecalContainer, DecalTemplate;

    /// <summary>
    /// Page size for the decal grid; the page count is ceil(decal count / DecalsPerPage), so 17
    /// decals at 8 per page give 3 pages.
    /// </summary>
    public int DecalsPerPage = 8;
    public Color DecalPrimaryColor;

    public Image SelectedDecal;
    /// <summary>
    /// Key into AssetManager.RegisteredDecals used by NewLayer; reset to empty on every Show.
    /// </summary>
    protected string SelectedDecalID;


    //Layer management
    public Button NewLayerButton;

    /// <summary>
    /// Inactive prototype cloned once per layer; RefreshLayers destroys only active children, so
    /// the template is kept.
    /// </summary>
    public CustomisationLayerElement LayerTemplate;

    public RectTransform LayersContainer;

    public SWDropDownListBaseInternal FontFaceList, FontSizeList, BlendModeList;

    public Slider BlendOpacity;
    public InputField BlendText;

    /// <summary>
    /// Closing also hides the shared colour picker so it does not outlive this window.
    /// </summary>
    public void Close()
    {
        // Also kill colour picker.
        UIManager.ColorPickerWin.Hide();
        Hide();
    }

    ///<summary>
    ///Called when the blending mode is changed.
    ///</summary>
    public void BlendMode_OnChange()
    {
        if(Manager != null)
        {
            if(!String.IsNullOrEmpty(Manager.SelectedLayer))
            {
                if(Manager.GetCurrentLayer() != null)
                {
                    // The dropdown shows KnownShaders keys; an entry not found there leaves the
                    // layer's shader unchanged.
                    if(PaintDecalLayer.KnownShaders.ContainsKey(BlendModeList.SelectedContent))
                    {
                        string shad = PaintDecalLayer.KnownShaders[BlendModeList.SelectedContent];
                        UnityEngine.Debug.Log("Setting " + Manager.GetCurrentLayer().GUID + " to " + shad);
                        Manager.GetCurrentLayer().Shader = shad;
                        Manager.UpdateLayers();
                    }
                }
            }
        }
    }

    ///<summary>
    ///Called when the text box for blend opacity changes.
    ///</summary>
    public void BlendOpacityText_OnChange()
    {
        if(Manager != null)
        {
            if(!String.IsNullOrEmpty(Manager.SelectedLayer))
            {
                if(Manager.GetCurrentLayer() != null)
                {
                    string txt = BlendText.text;
                    float result;
                    // The text box holds a percentage, so "75" becomes 0.75 for both slider and
                    // layer; text that does not parse is ignored.
                    if(float.TryParse(txt, out result))
                    {
                        result /= 100f;
                        BlendOpacity.value = result;
                        Manager.GetCurrentLayer().Opacity = result;
                        Manager.UpdateLayers();
                    }
                }
            }
        }
    }

    ///<summary>
    ///Called when the opacity slider is changed.
    ///</summary>
    public void BlendOpacity_OnChange()
    {
        if(Manager != null)
        {
            if(!String.IsNullOrEmpty(Manager.SelectedLayer))
            {
                if(Manager.GetCurrentLayer() != null)
                {
                    float result = BlendOpacity.value;
                    Manager.GetCurrentLayer().Opacity = result;
                    // Mirrors the slider into the text box as a percentage with one decimal, e.g.
                    // 0.5 shows "50.0".
                    BlendText.text = (result * 100f).ToString("F1");
                    Manager.UpdateLayers();
                }
            }
        }
    }

    ///<summary>
    ///Save the covering to the server. Bake the decal.
    ///</summary>
    public void Save()
    {
        if(Manager != null)
        {
            // Flattens all decal layers into one texture, which is uploaded as the albedo next to
            // a 256-by-256 thumbnail rendered from TargetObject.
            Texture2D albedo = Manager.Composite();

            Texture2D thumb = ObjectSpawner.FillArray(LayerMask.GetMask("SpecialFX"), TargetObject, 0.05f, 40f, 256, 256);

            LoadingWinBaseInternal.Instance.Show(true);

            //Save both the color & decal composite to the model
            ClothesCustomisationData jobj = Clothing.GetCustomisationAs<ClothesCustomisationData>();
            jobj.TexturePath = "{cache_medium_url}";
            // The colour array is emptied because colours are now carried by the baked composite.
            jobj.Colors = new Color[0];

            // The loading overlay stays up until this callback runs; a nonzero response code
            // notifies, refreshes the inventory and closes, while zero shows the response message
            // and keeps the window open.
            AppBootstrap.UpdateClothesRender(Clothing.PlayerItemID, jobj, albedo, thumb, (GenericResponse response) => {
                LoadingWinBaseInternal.Instance.Hide();
                if (response.Code != 0)
                {
                    HintManager.Notify("Item Saved", "Your changes have been saved.", Constants.NoticeType.Info);

                    Session.Inventory.Refresh(null);
                    Close();
                }
                else
                {
                    InfoWinBaseInternal.Show(response.Message, "", "", null);
                }
            });
        }
    }

    ///<summary>
    ///Called when the colours tab is clicked.
    ///</summary>
    public void OnClickColorsTab() 
    {
        // Each tab switch first drops any active tool, so a drag mode never persists into another
        // panel.
        UnSelectButton();

        PanelColors.SetActive(true);
        PanelOptions.SetActive(false);
        PanelPaint.SetActive(false);

        TabColors.interactable = false;
        TabOptions.interactable = true;
        TabPaint.interactable = true;
    }

    ///<summary>
    ///Called when the options tab is clicked.
    ///</summary>
    public void OnClickOptionsTab() 
    {
        UnSelectButton();

        PanelColors.SetActive(false);
        PanelOptions.SetActive(true);
        PanelPaint.SetActive(false);

        TabColors.interactable = true;
        TabOptions.interactable = false;
        TabPaint.interactable = true;
    }

    ///<summary>
    ///Called when the paint tab is clicked.
    ///</summary>
    public void OnClickPaintTab() 
    {
        UnSelectButton();

        PanelColors.SetActive(false);
        PanelOptions.SetActive(false);
        PanelPaint.SetActive(true);

        TabColors.interactable = true;
        TabOptions.interactable = true;
        TabPaint.interactable = false;
    }

    ///<summary>
    ///Called on first startup. Initialises the control.
    ///</summary>
    public void Init()
    {
        LayerTemplate.gameObject.SetActive(false);

        // Each picker writes one master colour slot by index 0 to 3, plus the tint; the lambdas
        // read Manager when fired, so they reach whichever manager is current.
        ColA.OnChange = (Color color) => Manager.SetMasterColor(0, color);
        ColB.OnChange = (Color color) => Manager.SetMasterColor(1, color);
        ColC.OnChange = (Color color) => Manager.SetMasterColor(2, color);
        ColD.OnChange = (Color color) => Manager.SetMasterColor(3, color);
        ColTint.OnChange = (Color color) => Manager.SetTintColor(color);

        // Fills the blend dropdown with the shader display names, selecting the first entry.
        BlendModeList.Init(PaintDecalLayer.KnownShaders.Keys.ToArray(), PaintDecalLayer.KnownShaders.First().Key);

    }

    ///<summary>
    ///Show the control with the specified clothing item.
    ///</summary>
    public void Show(InventoryClothing clothingItem)
    {
        UIManager.MainUI.Hide();

        Clothing = clothingItem;

        // Prevent the player moving while this window is open.
        WorldManager.GetAvatarController().Controller.CanMove = false;

        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        LoadingWinBaseInternal.Instance.Show(true);

        // Cleared before loading so no handler reaches a manager from a previous session until the
        // new object has loaded.
        Manager = null;

        ClothingCoverage.SuppressCamera((Transform)null);

        SelectedDecalID = "";

        SelectedDecal.sprite = null;

        NewLayerButton.interactable = false;

        // Placement tools stay disabled until NewLayer creates a layer to place.
        foreach(Button btn in PlacementButtons)
            btn.interactable = false;

        _decalPage = 0;

        PlayerClothesItem item = clothingItem.ClothesItem;

        // Only the first three stored colours are applied, to ColA, ColB and ColC; ColD and the
        // tint keep their current values.
        if(item != null && item.Appearance != null && item.Appearance.Colors != null && item.Appearance.Colors.Length > 0)
        {
            ColA.SetColor(item.Appearance.Colors[0]);
            if(item.Appearance.Colors.Length > 1) ColB.SetColor(item.Appearance.Colors[1]);
            if(item.Appearance.Colors.Length > 2) ColC.SetColor(item.Appearance.Colors[2]);
        }

        // Asynchronous load; on success the manager is created on the loaded object, on failure
        // OnObjectLoadError closes the window.
        AvatarLoaderBaseInternal.GetClothingGameObject(clothingItem, (GameObject go) => {

            TargetObject = go;
            // Activate painting system
            (Manager = go.AddComponent<PaintModeManager>()).Init(go);

            // Hide buttons and sliders, enable fonts
            LoadingWinBaseInternal.Instance.Hide();
        },
        OnObjectLoadError, true, false);
    }

    ///<summary>
    ///Hide the control.
    ///</summary>
    public void Hide()
    {
        gameObject.SetActive(false);

        // Undoes the setup Show made: movement re-enabled, camera suppression lifted, compositing
        // objects torn down before the object carrying them is destroyed.
        WorldManager.GetAvatarController().Controller.CanMove = true;
        
        ClothingCoverage.SuppressCamera(false);

        DisposalCameraOrbit();

        if(Manager != null)
        {
            // Destroy any generated compositing objects
            Manager.TearDownCompositing();
        }

        Manager = null;

        BaseScript.SupressCameraRelease();

        Destroy(TargetObject);

        UIManager.MainUI.Show(true, true, true, true, true);

        ClothingCoverage.SuppressCamera();
    }

    /// <summary>
    /// A load error runs the same teardown as Hide before the message is shown, so movement and
    /// main UI are restored.
    /// </summary>
    private void OnObjectLoadError(string s)
    {
        LoadingWinBaseInternal.Instance.Hide();
        this.Hide();
        InfoWinBaseInternal.Show(Translation.Get("CustomisationWinLoadError", s), "", "", null);
    }

    private void Update()
    {
        if(gameObject.activeSelf)
        {
            // Re-applied each frame while the window is open, passing this window's transform.
            BaseScript.SupressCamera(transform);

            if(Manager != null)
            {
                if(Manager.SelectedLayer != null && Manager != null && Manager.Layers.Count > 0)
                {
                    // This is required for Projection Change.
                    Manager.UpdateNow();
                }
            }
        }
        PreviewUpdate();
    }

    /// <summary>
    /// Paginate forward.
    /// </summary>
    public void DecalsNextPage()
    {
        UnSelectButton();

        _decalPage++;

        // Last valid zero-based page index; with 17 decals and 8 per page, ceil(2.125) - 1 = 2, so
        // the page number is clamped at 2.
        int maxPage = Mathf.CeilToInt((float)AssetManager.RegisteredDecals.Count / DecalsPerPage) - 1;

        if(_decalPage > maxPage)
            _decalPage = maxPage;

        RedrawDecals();
    }

    /// <summary>
    /// Paginate backward.
    /// </summary>
    public void DecalsPrevPage()
    {
        UnSelectButton();

        _decalPage--;

        if(_decalPage < 0)
            _decalPage = 0;

        RedrawDecals();
    }

    /// <summary>
    /// Redraw the decals on the current page.
    /// </summary>
    protected void RedrawDecals()
    {
        Dictionary<string, Sprite> tex = AssetManager.RegisteredDecals;

        // Shows a one-based page number over the total, e.g. "1 / 3".
        DecalPaginator.text = (_decalPage + 1) + " / " + Mathf.CeilToInt((float)AssetManager.RegisteredDecals.Count / DecalsPerPage);

        // Picks this page's slice in dictionary enumeration order, e.g. page 1 at 8 per page
        // covers entries 8 to 15.
        IEnumerable<KeyValuePair<string, Sprite>> items = tex.Skip(_decalPage * DecalsPerPage).Take(DecalsPerPage);

        DecalTemplate.gameObject.SetActive(false);

        int childCount = DecalContainer.childCount;

        // Child count is read once before the loop; Unity's Destroy removes objects at the end of
        // the frame, so indexing stays valid during it.
        for(int i = 0; i < childCount; i++)
        {
            GameObject child = DecalContainer.GetChild(i).gameObject;

            if(child.activeSelf && child != DecalTemplate)
                Destroy(child);
        }

        foreach(KeyValuePair<string, Sprite> item in items)
        {
            GameObject copiedItem = Instantiate(DecalTemplate.gameObject);

            copiedItem.transform.SetParent(DecalContainer);
            copiedItem.SetActive(true);

            Image img = copiedItem.transform.Find("Image").GetComponent<Image>();

            img.sprite = item.Value;
            img.enabled = true;

            Button btn = copiedItem.transform.Find("Image").GetComponent<Button>();

            btn.enabled = true;
            // The listener captures the decal key, so each thumbnail selects its own decal.
            btn.onClick.AddListener(() => SelectDecal(item.Key));
        }
    }

    /// <summary>
    /// Returns the manager to no-modification mode and re-enables all four tool buttons; the chosen
    /// tool is then marked by disabling its button.
    /// </summary>
    public void UnSelectButton()
    {
        Manager.Mode = PaintModeManager.PaintModificationMode.Nothing;
        
		ToolReposition.interactable = true;
		ToolReproject.interactable = true;
		ToolRotate.interactable = true;
		ToolScale.interactable = true;
    }

    public void SetToolReposition()
    {
        UnSelectButton();

	    UnityEngine.Debug.Log("Setting tool to Reposition");

        Manager.Mode = PaintModeManager.PaintModificationMode.Translate;
        ToolReposition.interactable = false;
    }

    public void SetToolRotate()
    {
        UnSelectButton();

	    UnityEngine.Debug.Log("Setting tool to Rotation");

        Manager.Mode = PaintModeManager.PaintModificationMode.Rotate;
        ToolRotate.interactable = false;
    }

    public void SetToolReproject()
    {
        UnSelectButton();

        UnityEngine.Debug.Log("Setting tool to Reprojection");
        
        // The Reproject button maps to the manager's Reposition mode, while the Reposition button
        // uses Translate.
        Manager.Mode = PaintModeManager.PaintModificationMode.Reposition;
 
        ToolReproject.interactable = false;
    }

    public void SetToolScale()
    {
        UnSelectButton();

        UnityEngine.Debug.Log("Setting tool to Scale");
        Manager.Mode = PaintModeManager.PaintModificationMode.Scale;

        ToolScale.interactable = false;
    }

    /// <summary>
    /// Called when decal is clicked.
    /// </summary>
    ///<param name="id">The decal id.</param>
    protected void SelectDecal(string id)
    {
        UnSelectButton();

	    UnityEngine.Debug.Log("Setting selected decal to " + id);

        // With existing layers, choosing a decal also retextures the selected layer; in every case
        // it becomes the decal for the next new layer.
        if(Manager.Layers.Count > 0)
        {
            PaintDecalLayer decalLayer = Manager.GetLayer(Manager.SelectedLayer);
            decalLayer.Texture = AssetManager.GetDecal(id);
            decalLayer.UpdateMaterial();

            RefreshLayers();
        }

        // Ids arrive from RedrawDecals as RegisteredDecals keys, so this lookup matches the
        // clicked thumbnail.
        SelectedDecal.sprite = AssetManager.RegisteredDecals[id];

        SelectedDecalID = id;

        NewLayerButton.interactable = true;
    }

    ///<summary>
    ///Redraw the layers.
    ///</summary>
    public void RefreshLayers()
    {
        int childCount = LayersContainer.childCount;

        for(int i = 0; i < childCount; i++)
        {
            GameObject child = LayersContainer.GetChild(i).gameObject;
            
            if(child.activeSelf)
                Destroy(child);
        }

        // Rebuilds one list row per layer in Manager.Layers order, wiring each row's picker, copy,
        // delete and select buttons to that layer's GUID.
        List<PaintDecalLayer> layers = Manager.Layers;

        for(int i = 0; i < layers.Count; i++)
        {
            PaintDecalLayer layer = layers[i];

            GameObject layerObj = Instantiate(LayerTemplate.gameObject);
            Transform t = layerObj.transform;
            t.SetParent(LayersContainer);
            layerObj.SetActive(true);

            CustomisationLayerElement uiLayer = t.GetComponent<CustomisationLayerElement>();

            // Display name is the GUID's hash code modulo 1000 made non-negative, so it falls in 0
            // to 999 and two layers can share a name; ID keeps the real GUID.
            uiLayer.Name = "Layer " + Mathf.Abs(layer.GUID.GetHashCode() % 1000);
            uiLayer.ID = layer.GUID;
            uiLayer.Icon.sprite = layer.Texture;

            // Per-iteration copy so each select listener logs its own index.
            int layerIdx = i;

            // Color
            ColorPickerWidgetBaseInternal cpw = uiLayer.Picker;
            cpw.SetColor(layer.Color);
            cpw.OnChange = (Color color) => { Manager[layer.GUID].Color = color; };
            
            cpw.OnOpen = UnSelectButton;

            // Copy and delete
            uiLayer.Copy.onClick.AddListener(() => Manager.CopySymbol(layer.GUID));
            uiLayer.Delete.onClick.AddListener(() => Manager.DeleteLayer(layer.GUID));

            uiLayer.LayerName.text = uiLayer.Name;

            // Set layer selection button
            Button selectBtn = uiLayer.Select;

            selectBtn.onClick.AddListener(() => {
                // The tool is reset only when the selection changes to a different layer.
                if(Manager.SelectedLayer != uiLayer.ID)
                {
                    UnSelectButton();
                }

                UnityEngine.Debug.Log("Selecting Layer " + layerIdx);

                Manager.SelectedLayer = uiLayer.ID;

                RefreshLayers();
            });

            // The selected layer's row gets a non-interactable select button and an opaque dark
            // tint, other rows white at alpha 100 of 255.
            selectBtn.interactable = Manager.SelectedLayer != uiLayer.ID;

            //Tint layer
            layerObj.GetComponent<Image>().color = Manager.SelectedLayer == uiLayer.ID ? new Color32(0, 42, 77, 255) : new Color32(255, 255, 255, 100);
            
            if(Manager.SelectedLayer == uiLayer.ID)
            {
                this.BlendText.text = (layer.Opacity * 100f).ToString("F1");
                this.BlendOpacity.value = layer.Opacity;
                // Requires the layer's shader to be one of the KnownShaders values, since First
                // finds no entry otherwise.
                this.BlendModeList.Init(PaintDecalLayer.KnownShaders.Keys.ToArray(), PaintDecalLayer.KnownShaders.First(c => c.Value == layer.Shader).Key);
            }
        }
    }

    /// <summary>
    /// Reads the new visual order after rows are reordered and gives the top row priority 10, the
    /// next 9 and so on; three layers get 10, 9 and 8.
    /// </summary>
    public void OnLayersMove()
    {
        CustomisationLayerElement[] elements = LayersContainer.GetComponentsInChildren<CustomisationLayerElement>();

        // Reorganise transform
        float selfIndex = 10;
        SWTuple<string, float>[] idxs = elements.OrderBy(a => a.transform.GetSiblingIndex()).Select(a => new SWTuple<string, float>(a.ID, selfIndex--)).ToArray();

        Manager.SetLayerPrioities(idxs);

        RefreshLayers();

        UnSelectButton();
    }
    #region New layer functions

    /// <summary>
    /// Called when the new layer button is clicked.
    /// </summary>
    public void NewLayer()
    {
        // Placement tools are enabled once a layer is placed from the selected decal, which
        // NewLayerButton only permits after a decal is chosen.
        foreach (var btn in PlacementButtons)
            btn.interactable = true;

        UnSelectButton();

        Manager.PlaceSymbol(SelectedDecalID);

        RefreshLayers();
    }
    #endregion
}
