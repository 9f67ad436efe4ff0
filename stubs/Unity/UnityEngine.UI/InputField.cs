// Part of the Unity engine stand-in: UI InputField (text fires onValueChanged; when focused, typed text from Input.inputString is
// taken in LateUpdate: backspace removes, return ends the edit and fires onEndEdit).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string m_Text = "";
        bool m_Focused;
        int m_CaretPosition, m_Anchor;

        public Text textComponent;
        public Graphic placeholder;
        public ContentType contentType = ContentType.Standard;
        public LineType lineType = LineType.SingleLine;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        public bool readOnly;
        public char asteriskChar = '*';
        public float caretBlinkRate = 0.85f;
        public int caretWidth = 1;

        public bool multiLine { get { return lineType != LineType.SingleLine; } }
        public bool isFocused { get { return m_Focused; } }
        public int caretPosition { get { return m_CaretPosition; } set { m_CaretPosition = m_Anchor = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionAnchorPosition { get { return m_Anchor; } set { m_Anchor = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionFocusPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }


        void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (!multiLine) value = value.Replace("\n", "").Replace("\r", "");
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (value == m_Text) return;
            m_Text = value;
            m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
            m_Anchor = Mathf.Min(m_Anchor, m_Text.Length);
            UpdateLabel();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (textComponent != null)
                textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (placeholder != null) placeholder.enabled = m_Text.Length == 0;
        }


        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_Focused = true;
            m_CaretPosition = m_Anchor = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }


        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !m_Focused) ActivateInputField(); }
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

        bool Accepts(char c)
        {
            switch (contentType)
            {
                case ContentType.IntegerNumber: return char.IsDigit(c) || (c == '-' && m_CaretPosition == 0 && !m_Text.Contains("-"));
                case ContentType.DecimalNumber: return char.IsDigit(c) || (c == '.' && !m_Text.Contains(".")) || (c == '-' && m_CaretPosition == 0 && !m_Text.Contains("-"));
                case ContentType.Pin: return char.IsDigit(c);
                // Any Unicode letter or digit passes, while Unity's alphanumeric validation takes
                // only ASCII letters and digits.
                case ContentType.Alphanumeric: return char.IsLetterOrDigit(c);
                // Name, EmailAddress and the other remaining types accept every character here,
                // whereas Unity applies its name and email validation to those content types.
                default: return true;
            }
        }

        /// <summary>
        /// Only backspace, return and printable characters are handled; unlike Unity, arrow keys,
        /// delete and clipboard shortcuts do nothing, so the caret moves only as text is typed or
        /// erased.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (!m_Focused || readOnly) return;
            string typed = Input.inputString;
            if (string.IsNullOrEmpty(typed)) return;
            foreach (char c in typed)
            {
                int start = Mathf.Min(m_Anchor, m_CaretPosition), len = Mathf.Abs(m_Anchor - m_CaretPosition);
                if (c == '\b')
                {
                    if (len == 0 && start > 0) { start--; len = 1; }
                    if (len > 0) { string s = m_Text.Remove(start, len); m_CaretPosition = m_Anchor = start; SetText(s, true); }
                }
                else if ((c == '\n' || c == '\r') && lineType != LineType.MultiLineNewline)
                {
                    DeactivateInputField();
                    return;
                }
                else if (c == '\n' || c == '\r' || (!char.IsControl(c) && Accepts(c)))
                {
                    char ch = c == '\r' ? '\n' : c;
                    if (characterLimit > 0 && m_Text.Length - len >= characterLimit) continue;
                    string s = m_Text.Remove(start, len).Insert(start, ch.ToString());
                    m_CaretPosition = m_Anchor = start + 1;
                    SetText(s, true);
                }
            }
        }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return textComponent != null ? textComponent.preferredWidth : 0; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return textComponent != null ? textComponent.preferredHeight : 0; } }
        public virtual float flexibleHeight { get { return -1; } }
    }
}
