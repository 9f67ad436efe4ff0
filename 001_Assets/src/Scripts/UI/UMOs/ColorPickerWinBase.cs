/*
 * Colour picker window fed from three inputs: HSB scrollbars, a six-character text field, and
 * clicks on a colour panel texture. Show stores the change, select and cancel callbacks, brings
 * the window to the front, optionally moves it, and pushes the default colour through
 * OnColorChange. OnColorChange is the one place where the selected colour is set; it updates the
 * swatch and the text field, optionally updates the scrollbars, and calls the change callback. OK
 * and Cancel hide the window and then call the select or the cancel callback.
 */
using App;
using ValviVik.Teldevik;
using ValviVik.Teldevik.Tools;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ColorPickerWinBaseInternal : MonoBehaviour {
    public RectTransform ColorPickerRect;
    public GameObject ColorPickerWinObj;
    public RectTransform ColorPanelRect;
    public Image ColorPanelImg;
    public Scrollbar HueScrollbar;
    public Scrollbar SaturationScrollbar;
    public Scrollbar BrightnessScrollbar;
    public SWInputFieldBaseInternal ColorInput;
    public Image SelectedColorImg;
    private Color _selectedColor;

    private System.Action<Color> _onColorChange;
    private System.Action<Color> _onColorSelect;
    private System.Action _onCancel;

    public void Show(System.Action<Color> onColorChange, 
                     System.Action<Color> onColorSelect,
                     System.Action onCancel,
                     Color defaultColor,
                     Vector3 position) {
        _onColorChange = onColorChange;
        _onColorSelect = onColorSelect;
        _onCancel = onCancel;
        transform.SetAsLastSibling();

        // Vector3.zero means "keep the current position".
        if(position != Vector3.zero) {
            if(ColorPickerWinObj != null)
                ColorPickerWinObj.transform.position = position;
            else
                transform.position = position;
        }
        gameObject.SetActive(true);
        // Also fires the change callback once with the default colour.
        OnColorChange(defaultColor, true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void OnCancelBtnClicked() {
        gameObject.SetActive(false);
        if(_onCancel != null) {
            _onCancel();
        }
    }

    public void OnOKBtnClicked() {
        gameObject.SetActive(false);
        if(_onColorSelect != null) {
            _onColorSelect(_selectedColor);
        }
    }

    public void OnColorChange(Color color, bool _updateHsbColor = true) {
        _selectedColor = color;
        SelectedColorImg.color = _selectedColor;
        // The field shows ObjectSpawner.FillArray of the colour as Color32, and
        // OnInputValueEntered reads it back through ObjectSpawner.HexToColor.
        ColorInput.text = ObjectSpawner.FillArray((Color32)_selectedColor);

        // The scrollbar handler passes false, so the scrollbars are not rewritten from the colour
        // they just produced.
        if(_updateHsbColor) {
            var _hsbColor = HSBColor.FromColor(_selectedColor);
            HueScrollbar.value = _hsbColor.h;
            SaturationScrollbar.value = _hsbColor.s;
            BrightnessScrollbar.value = _hsbColor.b;
        }
        if(_onColorChange != null) {
            _onColorChange(_selectedColor);
        }
    }

    public void OnHsbScrollbarValueChanged() {
        var _newColor = new HSBColor(HueScrollbar.value, SaturationScrollbar.value, BrightnessScrollbar.value).ToColor();
        OnColorChange(_newColor, false);
    }

    public void OnInputValueEntered() {
        // Text of any other length is ignored.
        if(ColorInput.text.Length == 6) {
            OnColorChange(ObjectSpawner.HexToColor(ColorInput.text));
        }
    }

    private void OnGUI() {
        if(Input.GetMouseButtonUp(0)) {
            // GUI coordinates grow downward, so y is flipped with Screen.height, and the size is
            // scaled by the canvas factor to screen pixels. The panel's transform position is
            // taken as its top-left corner.
            var _colorPadRect = new Rect(ColorPanelRect.transform.position.x,
                                         Screen.height - ColorPanelRect.transform.position.y,
                                         ColorPanelRect.rect.width * UIManager.CanvasScaleFactor,
                                         ColorPanelRect.rect.height * UIManager.CanvasScaleFactor);
            if(_colorPadRect.Contains(Event.current.mousePosition)) {
                // Normalised position in the panel: a panel 200 wide starting at x = 100, clicked
                // at x = 150, gives 0.25.
                var _mx = (Event.current.mousePosition.x - _colorPadRect.xMin) / _colorPadRect.width;
                // Flipped again because texture v grows upward while GUI y grows downward.
                var _my = 1 - (Event.current.mousePosition.y - _colorPadRect.yMin) / _colorPadRect.height;
                OnColorChange(((Texture2D)ColorPanelImg.mainTexture).GetPixelBilinear(_mx, _my));
            }
        }
    }
}
