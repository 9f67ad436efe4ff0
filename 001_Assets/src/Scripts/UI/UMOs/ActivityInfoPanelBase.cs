/*
 * Info panel reached through static calls: the one instance registers itself in Awake and starts
 * hidden. Show sets the text, optionally resizes the rect and activates the panel, and Hide
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ActivityInfoPanelBaseInternal : MonoBehaviour {
    public Text InfoTxt;
    public RectTransform InfoRect;
    private static ActivityInfoPanelBaseInternal _self;

    private void Awake() {
        _self = this;
        gameObject.SetActive(false);
        transform.SetAsFirstSibling();
    }

    public static void Show(string text, float width = 0, float height = 0) {
        if(_self != null) {
            // A width or height of zero or less keeps the current size on that axis, and a size
            // that already matches is not set again.
            if(width > 0) {
                if(_self.InfoRect.rect.width != width)
                    _self.InfoRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            }
            if(height > 0) {
                if(_self.InfoRect.rect.height != height)
                    _self.InfoRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }

            _self.InfoTxt.text = text;
            if(!_self.gameObject.activeSelf) {
                _self.gameObject.SetActive(true);
            }
        }
    }

    public static void Hide() {
        if(_self != null)
            _self.gameObject.SetActive(false);
    }
}
