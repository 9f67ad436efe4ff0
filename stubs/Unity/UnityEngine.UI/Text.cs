// Part of the Unity engine stand-in: UI Text (values held; sizes estimated from the character count).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public bool alignByGeometry { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public virtual float minWidth { get { return 0; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredWidth
        {
            // Each character counts as half the font size, ignoring rich-text tags and the font,
            // whereas Unity measures the generated glyphs: a ten-character longest line at size 14
            // gives 70.
            get { int longest = 0; foreach (var l in m_Text.Split('\n')) if (l.Length > longest) longest = l.Length; return longest * fontSize * 0.5f; }
        }
        public virtual float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * lineSpacing * 1.15f; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
        public float pixelsPerUnit { get { Canvas c = canvas; return c != null ? c.scaleFactor : 1f; } }
    }
}
