/*
 * Colour swatch that opens the shared picker window. Live changes are passed to OnChange, OK
 * stores the colour and updates the preview, and cancel sends DefaultColor back so the listener
 * can revert.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ColorPickerWidgetBaseInternal : MonoBehaviour {
    public Image Preview;
    public SWButtonBaseInternal Changer;
    public Action<Color> OnChange;
    public Action OnOpen;
    public Color DefaultColor = Color.white;

    public void Awake() {
        Changer.onClick.AddListener(OpenPicker);
    }

    public void SetColor(Color c) {
        DefaultColor = c;
        Preview.color = DefaultColor;
    }

    private void OpenPicker() {
        if(OnOpen != null) {
            OnOpen();
        }
        UIManager.ColorPickerWin.Show(OnColorChange, OnColorSelect, OnCancel, DefaultColor, Vector3.zero);
    }

    private void OnCancel() {
        // Reverts listeners to the colour held before the picker opened, since live changes may
        // have been sent.
        OnChange(DefaultColor);
    }

    private void OnColorSelect(Color color) {
        DefaultColor = color;
        Preview.color = color;
        OnChange(color);
    }

    private void OnColorChange(Color color) {
        OnChange(color);
    }
}
