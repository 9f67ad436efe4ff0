// Part of the Unity engine stand-in: GUISkin (named styles; a style that the skin lacks is made on first use).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public sealed class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle box = new GUIStyle { name = "box", padding = new RectOffset(4, 4, 4, 4) };
        public GUIStyle button = new GUIStyle { name = "button", padding = new RectOffset(6, 6, 3, 3), alignment = TextAnchor.MiddleCenter };
        public GUIStyle toggle = new GUIStyle { name = "toggle" };
        public GUIStyle label = new GUIStyle { name = "label", wordWrap = true };
        public GUIStyle textField = new GUIStyle { name = "textfield", padding = new RectOffset(3, 3, 2, 2) };
        public GUIStyle textArea = new GUIStyle { name = "textarea", padding = new RectOffset(3, 3, 2, 2), wordWrap = true };
        public GUIStyle window = new GUIStyle { name = "window", padding = new RectOffset(8, 8, 20, 8) };
        public GUIStyle scrollView = new GUIStyle { name = "scrollview" };
        public GUIStyle[] customStyles = new GUIStyle[0];
        readonly Dictionary<string, GUIStyle> m_Made = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

        public GUIStyle FindStyle(string styleName)
        {
            if (string.IsNullOrEmpty(styleName)) return new GUIStyle();
            foreach (var s in new[] { box, button, toggle, label, textField, textArea, window, scrollView })
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            if (customStyles != null)
                foreach (var s in customStyles)
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            // A name the skin lacks gets a new style, which later calls reuse. Unity's FindStyle
            // returns null in that case, and GetStyle warns and returns GUIStyle.none.
            GUIStyle made;
            if (!m_Made.TryGetValue(styleName, out made)) m_Made[styleName] = made = new GUIStyle { name = styleName };
            return made;
        }

        public GUIStyle GetStyle(string styleName) { return FindStyle(styleName); }
    }
}
