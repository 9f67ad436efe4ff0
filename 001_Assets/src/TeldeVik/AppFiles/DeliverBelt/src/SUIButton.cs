/*
 * Wraps Unity UI components (Button, Canvas, Dropdown, Image, InputField, RawImage, Text, Toggle)
 * so scripts can use them. Most members simply read or write the matching property on the wrapped
 * component. Getters that return a nested component, such as a caption or template, build a new
 * wrapper on each read. The event methods add Unity listeners that route a script closure to
 * WorldPermissionExecutor.Instance.ExecuteLoop. The button goes through an ActionBinding tied to
 * the script's runtime. Dropdown and toggle changes are handed to script.AddEvent instead of
 * running inside the listener.
 */
using MoonSharp.Interpreter;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using App;
using TeldeVik.Scripting.Runtime;
using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Services;
using TeldeVik.Scripting.Types;

namespace TeldeVik.Scripting.Components
{
    #region UI
    /// <summary>
    /// Button wrapper; the script reference supplies the runtime used for click bindings.
    /// </summary>
    public class SUIButton
    {
        readonly Button ui;
        readonly SScript script;

        internal SUIButton(Button ui, SScript script)
        {
            this.ui = ui;
            this.script = script;
        }

        /// <summary>
        /// Enabled switches the whole component on or off, while Interactable only greys it out and
        /// blocks input.
        /// </summary>
        public bool Enabled
        {
            get { return ui.enabled; }
            set { ui.enabled = value; }
        }

        public bool Interactable
        {
            get { return ui.interactable; }
            set { ui.interactable = value; }
        }

        public void OnClick(Closure callback)
        {
            // The binding carries the script's runtime together with a callback that executes the
            // closure. The Unity listener calls binding.Invoke and does not run the closure
            // directly.
            var binding = new ActionBinding();
            binding.Runtime = script.runtime;
            binding.Callback = delegate { WorldPermissionExecutor.Instance.ExecuteLoop(callback, "SUIButton.OnClick"); };
            // Each call adds one more listener and nothing here removes them, so registering twice
            // runs the closure twice per click.
            ui.onClick.AddListener(delegate { binding.Invoke(); });
        }
    }

    /// <summary>
    /// Canvas wrapper with no script reference, since it exposes only properties and no events.
    /// </summary>
    public class SUICanvas {

        readonly Canvas ui;

        internal SUICanvas(Canvas ui)
        {
            this.ui = ui;
        }

        /// <summary>
        /// Read-only: whether this canvas is the root canvas is decided by the hierarchy, so there
        /// is no setter.
        /// </summary>
        public bool IsRootCanvas {
            get { return ui.isRootCanvas; }
        }

        public float ScaleFactor {
            get { return ui.scaleFactor; }
            set { ui.scaleFactor = value; }
        }

        public float ReferencePixelsPerUnit {
            get { return ui.referencePixelsPerUnit; }
            set { ui.referencePixelsPerUnit = value; }
        }

        public bool PixelPerfect {
            get { return ui.pixelPerfect; }
            set { ui.pixelPerfect = value; }
        }

        public float PlaneDistance {
            get { return ui.planeDistance; }
            set { ui.planeDistance = value; }
        }

        public int SortingOrder {
            get { return ui.sortingOrder; }
            set { ui.sortingOrder = value; }
        }

        public int TargetDisplay {
            get { return ui.targetDisplay; }
            set { ui.targetDisplay = value; }
        }

        public float NormalizedSortingGridSize {
            get { return ui.normalizedSortingGridSize; }
            set { ui.normalizedSortingGridSize = value; }
        }

    }

    /// <summary>
    /// Dropdown wrapper; options can come from strings, a script table or sprite resources, and
    /// value changes are handed to the owning script.
    /// </summary>
    public class SUIDropdown
    {
        readonly SScript script;
        readonly Dropdown ui;

        internal SUIDropdown(Dropdown ui, SScript script)
        {
            this.ui = ui;
            this.script = script;
        }



        public bool Interactable
        {
            get { return ui.interactable; }
            set { ui.interactable = value; }
        }

        public void RefreshShownValue() {
            ui.RefreshShownValue();
        }

        /// <summary>
        /// Passes Unity OptionData entries through unchanged, so each entry can carry text, an
        /// image or both.
        /// </summary>
        public void AddOptions(List<Dropdown.OptionData> options) {
            ui.AddOptions(options);
        }

        public void AddOptions(string[] options) {
            // The array is copied into a new List<string>, so later edits to the array do not
            // change the dropdown.
            ui.AddOptions(new List<string>(options));
        }

        public void AddOptions(Table options) {
            // Takes each value's String form in the order options.Values enumerates them; the
            // table keys are ignored.
            ui.AddOptions(new List<string>(options.Values.Select(a => a.String)));
        }

        public void AddOptions(SResource[] optionsSprites) {
            // Every resource is checked before anything is added, so the call adds either all
            // sprites or none. An empty array passes the check and adds nothing.
            if (optionsSprites.Any(a => !(a.Object is Sprite))) {
                // The failure is reported through ReportFault with false and null as the extra
                // arguments, and the dropdown is left unchanged.
                ScriptingRuntimeBaseInternal.ReportFault("SUIDropdown.AddOptions: Attempting to assign options to dropdown list, at least one SResource supplied is not a sprite. Ignoring call.", false, null);
                return;
            }
            // The "as Sprite" cast cannot yield null here because the check above rejected every
            // non-sprite object.
            ui.AddOptions(optionsSprites.Select(a=>a.Object as Sprite).ToList());
        }

        public void ClearOptions() {
            ui.ClearOptions();
        }

        public void Show() {
            ui.Show();
        }

        public void Hide() {
            ui.Hide();
        }

        public SGameObject Template {
            // A new SGameObject is built on every read. In the setter, "as" yields null when the
            // target's transform is not a RectTransform.
            get { return new SGameObject(ui.template.gameObject, script); }
            set { ui.template = value.Target.transform as RectTransform; }
        }

        public SUIText CaptionText {
            get { return new SUIText(ui.captionText); }
            // The setter reads SUIText's internal ui field directly, which is why that field is
            // internal.
            set { ui.captionText = value.ui; }
        }

        public SUIImage CaptionImage {
            get { return new SUIImage(ui.captionImage); }
            // GetImage exposes the wrapped Image so this setter can assign it to the dropdown.
            set { ui.captionImage = value.GetImage(); }
        }

        public SUIText ItemText {
            get { return new SUIText(ui.itemText); }
            set { ui.itemText = value.ui; }
        }

        public SUIImage ItemImage {
            get { return new SUIImage(ui.itemImage); }
            set { ui.itemImage= value.GetImage(); }
        }


        public void OnValueChanged(Closure callback)
        {
            // The listener captures the new option index and passes it on to the closure as its
            // only argument. The closure runs inside the delegate given to script.AddEvent, not
            // inside the Unity listener.
            ui.onValueChanged.AddListener(delegate(int newValue)
            {
                script.AddEvent(delegate { WorldPermissionExecutor.Instance.ExecuteLoop(callback, "SUIDropdown.OnValueChanged", newValue); });
            });
        }

        /// <summary>
        /// Value is the zero-based index of the selected option; setting it changes the selection
        /// shown in the dropdown.
        /// </summary>
        public int Value {
            get { return ui.value; }
            set { ui.value = value; }
        }
    }

    /// <summary>
    /// Image wrapper; GetImage is internal so other wrappers, such as SUIDropdown, can assign the
    /// wrapped Image.
    /// </summary>
    public class SUIImage {
        readonly Image ui;

        internal SUIImage(Image ui)
        {
            this.ui = ui;
        }
        internal Image GetImage() {
            return ui;
        }

        public SColor Color
        {
            get { return new SColor(ui.color); }
            set { ui.color = value.ToUnityColor(); }
        }

        public SResource Sprite
        {
            // The getter returns a fresh SResource named "Sprite". The setter uses "as Sprite", so
            // a resource holding anything else clears the sprite to null.
            get { return new SResource() {Name = "Sprite", Object = ui.sprite}; }
            set { ui.sprite = value.Object as Sprite; }
        }

        public bool PreserveAspect
        {
            get
            {
                return ui.preserveAspect;
            }
            set
            {
                ui.preserveAspect = value;
            }
        }

        public bool FillCenter
        {
            get
            {
                return ui.fillCenter;
            }
            set
            {
                ui.fillCenter = value;
            }
        }

        /// <summary>
        /// FillAmount, FillClockwise and FillOrigin pass straight through to the Image; Unity
        /// applies them only when the image type uses filling.
        /// </summary>
        public float FillAmount
        {
            get
            {
                return ui.fillAmount;
            }
            set
            {
                ui.fillAmount = value;
            }
        }

        public bool FillClockwise
        {
            get
            {
                return ui.fillClockwise;
            }
            set
            {
                ui.fillClockwise = value;
            }
        }

        public int FillOrigin
        {
            get
            {
                return ui.fillOrigin;
            }
            set
            {
                ui.fillOrigin = value;
            }
        }

        public float AlphaHitTestMinimumThreshold
        {
            get
            {
                return ui.alphaHitTestMinimumThreshold;
            }
            set
            {
                ui.alphaHitTestMinimumThreshold = value;
            }
        }

        /// <summary>
        /// HasBorder, PixelsPerUnit and the layout sizes below are computed by Unity, so they are
        /// exposed without setters.
        /// </summary>
        public bool HasBorder {
            get { return ui.hasBorder; }
        }

        public float PixelsPerUnit {
            get { return ui.pixelsPerUnit; }
        }

        public SMaterial Material
        {
            // Each read wraps the current material in a new SMaterial; writes convert back with
            // ToUnityMaterial.
            get { return new SMaterial(ui.material); }
            set { ui.material = value.ToUnityMaterial(); }
        }

        public float MinWidth {
            get { return ui.minWidth; }
        }

        public float PreferredWidth {
            get { return ui.preferredWidth; }
        }

        public float FlexibleWidth {
            get { return ui.flexibleWidth; }
        }

        public float MinHeight {
            get { return ui.minHeight; }
        }

        public float PreferredHeight {
            get { return ui.preferredHeight; }
        }

        public float FlexibleHeight {
            get { return ui.flexibleHeight; }
        }

        public int LayoutPriority {
            get { return ui.layoutPriority; }
        }
    }

    /// <summary>
    /// InputField wrapper with no script reference and no event methods; scripts read Text or
    /// IsFocused to follow input.
    /// </summary>
    public class SUIInputField
    {
        readonly InputField ui;
        internal SUIInputField(InputField ui)
        {
            this.ui = ui;
        }

        public string Text
        {
            get
            {
                return ui.text;
            }
            set
            {
                ui.text = value;
            }
        }

        public bool IsFocused {
            get { return ui.isFocused; }
        }

        public float CaretBlinkRate
        {
            get
            {
                return ui.caretBlinkRate;
            }
            set
            {
                ui.caretBlinkRate = value;
            }
        }

        public int CaretWidth
        {
            get
            {
                return ui.caretWidth;
            }
            set
            {
                ui.caretWidth = value;
            }
        }

        public int CharacterLimit
        {
            get
            {
                return ui.characterLimit;
            }
            set
            {
                ui.characterLimit = value;
            }
        }

        public bool ReadOnly {
            get { return ui.readOnly; }
            set { ui.readOnly = value; }
        }

        /// <summary>
        /// Only readable here; the line mode itself is set on the InputField component.
        /// </summary>
        public bool MultiLine {
            get { return ui.multiLine; }
        }

        /// <summary>
        /// AsteriskChar is the character shown in place of each typed character when the field
        /// masks its content.
        /// </summary>
        public char AsteriskChar
        {
            get
            {
                return ui.asteriskChar;
            }
            set
            {
                ui.asteriskChar = value;
            }
        }

        /// <summary>
        /// The caret and selection positions are character indices into Text; the anchor and focus
        /// positions mark the two ends of a selection.
        /// </summary>
        public int CaretPosition
        {
            get
            {
                return ui.caretPosition;
            }
            set
            {
                ui.caretPosition = value;
            }
        }

        public int SelectionAnchorPosition {
            get { return ui.selectionAnchorPosition; }
            set { ui.selectionAnchorPosition = value; }
        }

        public int SelectionFocusPosition
        {
            get
            {
                return ui.selectionFocusPosition;
            }
            set
            {
                ui.selectionFocusPosition = value;
            }
        }

        public float MinWidth {
            get { return ui.minWidth; }
        }

        public float PreferredWidth {
            get { return ui.preferredWidth; }
        }

        public float FlexibleWidth {
            get { return ui.flexibleWidth; }
        }

        public float MinHeight {
            get { return ui.minHeight; }
        }

        public float PreferredHeight {
            get { return ui.preferredHeight; }
        }

        public float FlexibleHeight {
            get { return ui.flexibleHeight; }
        }

    }

    /// <summary>
    /// RawImage wrapper showing a texture resource, with colour and raycast flags.
    /// </summary>
    public class SUIRawImage {
        readonly RawImage ui;
        internal SUIRawImage(RawImage ui)
        {
            this.ui = ui;
        }

        public bool RaycastTarget {
            get { return ui.raycastTarget; }
            set { ui.raycastTarget = value; }
        }

        public bool Maskable {
            get { return ui.maskable; }
            set { ui.maskable = value; }
        }

        public SResource Texture {
            // The getter labels the resource "RawImage". The setter's "as" cast clears the texture
            // when the resource holds a non-Texture object.
            get { return new SResource() {Name = "RawImage", Object = ui.texture}; }
            set { ui.texture = value.Object as UnityEngine.Texture; }
        }

        public SColor Color
        {
            get { return new SColor(ui.color); }
            set { ui.color = value.ToUnityColor(); }
        }

    }

    /// <summary>
    /// Text wrapper whose ui field is internal and not readonly, so SUIDropdown can read it when
    /// assigning caption and item text.
    /// </summary>
    public class SUIText
    {
        internal Text ui;
        internal SUIText(Text ui)
        {
            this.ui = ui;
        }

        public bool SupportRichText
        {
            get
            {
                return ui.supportRichText;
            }
            set
            {
                ui.supportRichText = value;
            }
        }

        /// <summary>
        /// Best-fit resizing keeps the font size between ResizeTextMinSize and ResizeTextMaxSize;
        /// FontSize is used as-is when best fit is off.
        /// </summary>
        public bool ResizeTextForBestFit
        {
            get
            {
                return ui.resizeTextForBestFit;
            }
            set
            {
                ui.resizeTextForBestFit = value;
            }
        }

        public int ResizeTextMinSize
        {
            get
            {
                return ui.resizeTextMinSize;
            }
            set
            {
                ui.resizeTextMinSize = value;
            }
        }

        public int ResizeTextMaxSize
        {
            get
            {
                return ui.resizeTextMaxSize;
            }
            set
            {
                ui.resizeTextMaxSize = value;
            }
        }

        public bool AlignByGeometry
        {
            get
            {
                return ui.alignByGeometry;
            }
            set
            {
                ui.alignByGeometry = value;
            }
        }

        public int FontSize
        {
            get
            {
                return ui.fontSize;
            }
            set
            {
                ui.fontSize = value;
            }
        }

        public float LineSpacing
        {
            get
            {
                return ui.lineSpacing;
            }
            set
            {
                ui.lineSpacing = value;
            }
        }

        public float PixelsPerUnit {
            get { return ui.pixelsPerUnit; }
        }

        public float MinWidth {
            get { return ui.minWidth; }
        }

        public float PreferredWidth {
            get { return ui.preferredWidth; }
        }

        public float FlexibleWidth {
            get { return ui.flexibleWidth; }
        }

        public float MinHeight {
            get { return ui.minHeight; }
        }

        public float PreferredHeight {
            get { return ui.preferredHeight; }
        }

        public float FlexibleHeight {
            get { return ui.flexibleHeight; }
        }

        public int LayoutPriority {
            get { return ui.layoutPriority; }
        }

        /// <summary>
        /// Enabled hides or shows only this Text component, not its GameObject.
        /// </summary>
        public bool Enabled
        {
            get { return ui.enabled; }
            set
            {
                ui.enabled = value;
            }
        }

        public string Text
        {
            get { return ui.text; }
            set
            {
                ui.text = value;
            }
        }

        public SColor Color
        {
            get { return new SColor(ui.color); }
            set { ui.color = value.ToUnityColor(); }
        }

    }

    /// <summary>
    /// Toggle wrapper; the script reference receives value-change events through AddEvent.
    /// </summary>
    public class SUIToggle
    {
        readonly SScript script;

        readonly Toggle ui;

        internal SUIToggle(Toggle ui, SScript script) {
            this.ui = ui;
            this.script = script;
        }

        public bool Enabled {
            get { return ui.enabled; }
            set { ui.enabled = value; }
        }

        public bool Interactable {
            get { return ui.interactable; }
            set { ui.interactable = value; }
        }

        public bool IsOn
        {
            get { return ui.isOn; }
            set { ui.isOn = value; }
        }

        public void OnValueChanged(Closure callback)
        {
            // The new on/off state is captured and passed to the closure. As with the dropdown,
            // every call adds a listener that this class never removes.
            ui.onValueChanged.AddListener(delegate(bool state)
            {
                script.AddEvent(delegate { WorldPermissionExecutor.Instance.ExecuteLoop(callback, "SUIToggle.OnValueChanged", state); });
            });
        }
    }
    #endregion
}
