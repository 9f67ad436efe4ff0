// Part of the Unity engine stand-in: GUIStyle and GUIStyleState (values held; sizes estimated with a fixed character advance).
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    [Serializable]
    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset padding = new RectOffset(), margin = new RectOffset();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;
        public ImagePosition imagePosition;
        public Vector2 contentOffset;
        public float fixedHeight;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
            richText = other.richText; imagePosition = other.imagePosition; contentOffset = other.contentOffset; fixedHeight = other.fixedHeight;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
        }

        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

        internal float CharWidth { get { return (fontSize > 0 ? fontSize : 12) * 0.6f; } }
        internal float LineHeight { get { return (fontSize > 0 ? fontSize : 12) + 6f; } }

        public Vector2 CalcSize(GUIContent content)
        {
            string t = content != null ? content.text ?? "" : "";
            int longest = 0, lines = 0;
            foreach (var l in t.Split('\n')) { lines++; if (l.Length > longest) longest = l.Length; }
            // Width is the longest line's length times a fixed advance of 0.6 of the font size,
            // plus padding: "ab\ncde" at the default size gives 3 × 7.2 = 21.6 and a height of 2 ×
            // 18 = 36. Unity measures the font's actual glyphs.
            float w = longest * CharWidth + padding.horizontal;
            float h = fixedHeight > 0 ? fixedHeight : lines * LineHeight + padding.vertical;
            return new Vector2(w, h);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0) return fixedHeight;
            string t = content != null ? content.text ?? "" : "";
            int perLine = Mathf.Max(1, (int)((width - padding.horizontal) / CharWidth));
            int lines = 0;
            foreach (var l in t.Split('\n')) lines += wordWrap ? Mathf.Max(1, (l.Length + perLine - 1) / perLine) : 1;
            return lines * LineHeight + padding.vertical;
        }
    }
}
