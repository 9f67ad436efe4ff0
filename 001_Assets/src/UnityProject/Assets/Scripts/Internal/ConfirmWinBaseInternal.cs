/*
 * Drives a single confirmation dialog that other code reaches through the static Instance, which
 * Awake points at the most recently awoken copy. Show fills every text field, falling back to
 * translated defaults for empty arguments, sets up an optional price row and preview image, stores
 * the two callbacks, and brings the window to the front. Each button hides the window before
 * calling its callback, so a callback may call Show again without it being closed afterwards. Show
 * must not run before Awake has set Instance, or callers get null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using App;

[AddComponentMenu("")]
public class ConfirmWinBaseInternal : MonoBehaviour {
    //
    // Variables
    //
    public Text        TitleText;
    public Text        ContentText;
    public Text        NameText;                // Spawnable/avatar name (optional)
    public Text        PriceText;               // Cost display: 'COST' (optional)
    public Text        PriceValueText;          // Cost value (optional)
    public RawImage    PreviewImg;              // Preview image (optional)
    public Image       ItemBackgroundImage;     // Canvas item (preview image & cost) background (optional)
    public Text        OKBtnText;
    public Text        CancelBtnText;
    protected static ConfirmWinBaseInternal _self = null;

    public static ConfirmWinBaseInternal Instance {
        get {
            return _self;
        }
    }

    private void Awake() {
        _self = this;
    }

    //
    // Variables
    //
    private Action _okHandler;
    private Action _cancelHandler;
    private int    _priceMios       = 0;
    private int    _priceCredits    = 0;


    public void Show(Action okHandler, Action cancelHandler = null, string title="", string message="", string okButton="", string cancelButton = "", string name="", int mios=0, int credits=0, string previewUrl="") {
        // Moving the window to the last sibling draws it above the other children of its parent.
        this.transform.SetAsLastSibling();

        _okHandler = okHandler;
        _cancelHandler = cancelHandler;

        _priceMios = mios;
        _priceCredits = credits;

        TitleText.text               = (!string.IsNullOrEmpty(title))   ? title   : Translation.Get("ConfirmWinTitle");
        ContentText.text             = string.IsNullOrEmpty(message)    ? Translation.Get("ConfirmWinContent") : message;
        // An empty name leaves the field blank; a name such as "Hat" becomes the translated label
        // followed by ": Hat".
        NameText.text                = string.IsNullOrEmpty(name)       ? name : Translation.Get("ConfirmBoxName")+": "+name;
        OKBtnText.text               = string.IsNullOrEmpty(okButton)   ? Translation.Get("ButtonConfirm") : okButton;
        CancelBtnText.text           = string.IsNullOrEmpty(cancelButton) ? Translation.Get("ButtonCancel") : cancelButton;

        // The price background shows when either amount is positive; if both are positive, as with
        // mios 5 and credits 3, only the mios branch runs, so the window shows 5 of the general
        // currency.
        ItemBackgroundImage.gameObject.SetActive(mios > 0 || credits > 0);
        if (mios > 0) {
            _priceCredits = 0;
            PriceText.text      = Translation.Get("ConfirmBoxPrice")+":";
            PriceValueText.text = $"{mios} {Translation.Get("GeneralCurrency")}";
        } else if (credits > 0) {
            _priceMios = 0;
            PriceText.text      = Translation.Get("ConfirmBoxPrice")+":";
            PriceValueText.text = $"{credits} {Translation.Get("GeneralCredit")}";
        } else {
            _priceMios = 0;
            _priceCredits = 0;
            PriceText.text      = "";
            PriceValueText.text = "";
        }

        if (string.IsNullOrEmpty(previewUrl)) { // Hide the preview image
            PreviewImg.gameObject.SetActive(false);
        } else { // Show the preview image
            PreviewImg.texture = null; // No preview image while loading
            // The texture comes from the local disk cache keyed by a filename derived from the
            // URL, not from a network request.
            PreviewImg.texture = AssetLoader.Texture2DFromDiskCache(AppBootstrap.urlToFilename(previewUrl), false, false);
            
            PreviewImg.gameObject.SetActive(true);
        }
        
        this.gameObject.SetActive(true);
    }

    
    public void OKBtn_OnClick () {
        this.gameObject.SetActive(false);

        if (_okHandler != null) {
            _okHandler();
        }
    }

    public void CancelBtn_OnClick () {
        this.gameObject.SetActive(false);

        if (_cancelHandler != null) {
            _cancelHandler();
        }
    }

    /// <summary>
    /// The cancel callback runs on close only while the cancel button shows the default translated
    /// caption; a custom cancel caption makes closing dismiss the window without any callback.
    /// </summary>
    public void CloseBtn_OnClick() {
        this.gameObject.SetActive(false);
        if (_cancelHandler != null) {
            if(CancelBtnText.text == Translation.Get("ButtonCancel"))
                _cancelHandler();
        }
    }
}
