// Part of the Unity engine stand-in: GUIContent.
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        /// <summary>
        /// Each read returns a new empty content; in Unity, none is a single shared static
        /// instance.
        /// </summary>
        public static GUIContent none { get { return new GUIContent(""); } }

        public GUIContent() { }
        public GUIContent(string text) : this(text, null, "") { }
        public GUIContent(Texture image) : this("", image, "") { }
        public GUIContent(string text, Texture image) : this(text, image, "") { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(Texture image, string tooltip) : this("", image, tooltip) { }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
        public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }
    }
}
