// Part of the Unity engine stand-in: GUI, the immediate-mode controls. Each control takes an id in call order, answers
// Event.current (a click on a button, typed keys in the focused text field) and is recorded in GUI.Drawn with its screen rect.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        public sealed class DrawnControl
        {
            public string Kind;
            public string Text;
            public Rect Rect;
            public int Id;
            public override string ToString() { return Kind + " \"" + Text + "\" " + Rect; }
        }

        public static readonly List<DrawnControl> Drawn = new List<DrawnControl>();

        static GUISkin s_Skin, s_DefaultSkin;
        static int s_NextId;
        static Vector2 s_Offset;
        static readonly Stack<Vector2> s_Clips = new Stack<Vector2>();

        public static GUISkin skin
        {
            get { return s_Skin != null ? s_Skin : (s_DefaultSkin != null ? s_DefaultSkin : (s_DefaultSkin = ScriptableObject.CreateInstance<GUISkin>())); }
            set { s_Skin = value; }
        }
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static string tooltip { get; set; } = "";

        internal static int NextControlId() { return ++s_NextId; }

        internal static void BeginEvent()
        {
            s_NextId = 0;
            s_Offset = Vector2.zero;
            s_Clips.Clear();
            Drawn.Clear();
            enabled = true;
            changed = false;
            color = contentColor = Color.white;
            if (Event.current != null && Event.current.type == EventType.Repaint) tooltip = "";
            GUILayoutUtility.BeginEvent();
        }

        internal static void EndEvent()
        {
            GUILayoutUtility.EndEvent();
            while (s_Clips.Count > 0) PopClip();
        }

        internal static void PushClip(Vector2 delta)
        {
            s_Clips.Push(delta);
            s_Offset += delta;
            if (Event.current != null) Event.current.mousePosition -= delta;
        }

        internal static void PopClip()
        {
            if (s_Clips.Count == 0) return;
            var delta = s_Clips.Pop();
            s_Offset -= delta;
            if (Event.current != null) Event.current.mousePosition += delta;
        }

        internal static void Record(string kind, string text, Rect rect, int id)
        {
            var t = Event.current != null ? Event.current.type : EventType.Repaint;
            if (t == EventType.Layout) return;
            Drawn.Add(new DrawnControl { Kind = kind, Text = text ?? "", Rect = new Rect(rect.x + s_Offset.x, rect.y + s_Offset.y, rect.width, rect.height), Id = id });
        }

        static void Tip(Rect rect, GUIContent content)
        {
            var e = Event.current;
            if (e != null && e.type == EventType.Repaint && content != null && !string.IsNullOrEmpty(content.tooltip) && rect.Contains(e.mousePosition))
                tooltip = content.tooltip;
        }

        static string Text(GUIContent c) { return c == null ? "" : (c.text ?? ""); }

        // A clickable control: takes the mouse on a press inside it, answers true on the release inside it.
        internal static bool DoClick(string kind, Rect rect, GUIContent content)
        {
            int id = NextControlId();
            Record(kind, Text(content), rect, id);
            Tip(rect, content);
            var e = Event.current;
            if (e == null || !enabled) return false;
            if (e.type == EventType.MouseDown && e.button == 0 && rect.Contains(e.mousePosition))
            {
                GUIUtility.hotControl = id;
                e.Use();
            }
            else if (e.type == EventType.MouseUp && GUIUtility.hotControl == id)
            {
                GUIUtility.hotControl = 0;
                e.Use();
                if (rect.Contains(e.mousePosition)) { changed = true; return true; }
            }
            return false;
        }

        internal static string DoTextField(string kind, Rect rect, string text, int maxLength, bool multiline, char mask)
        {
            int id = NextControlId();
            text = text ?? "";
            var e = Event.current;
            if (e != null && enabled)
            {
                if (e.type == EventType.MouseDown && rect.Contains(e.mousePosition))
                {
                    GUIUtility.keyboardControl = id;
                    e.Use();
                }
                else if (e.type == EventType.KeyDown && GUIUtility.keyboardControl == id)
                {
                    // Editing here only removes the last character or appends at the end. Unity's
                    // text fields keep a cursor and a selection and handle arrow keys, Delete and
                    // clipboard commands, none of which happen here.
                    if (e.keyCode == KeyCode.Backspace)
                    {
                        if (text.Length > 0) { text = text.Substring(0, text.Length - 1); changed = true; }
                        e.Use();
                    }
                    else if (e.character == '\n' || e.character == '\r')
                    {
                        if (multiline && (maxLength < 0 || text.Length < maxLength)) { text += "\n"; changed = true; e.Use(); }
                    }
                    else if (e.character != '\0' && !char.IsControl(e.character))
                    {
                        if (maxLength < 0 || text.Length < maxLength) { text += e.character; changed = true; }
                        e.Use();
                    }
                }
            }
            Record(kind, mask != '\0' ? new string(mask, text.Length) : text, rect, id);
            return text;
        }

        internal static int DoSelection(string kind, Rect rect, int selected, GUIContent[] contents, int xCount)
        {
            if (contents == null || contents.Length == 0) return selected;
            xCount = Mathf.Max(1, Mathf.Min(xCount, contents.Length));
            int rows = (contents.Length + xCount - 1) / xCount;
            float w = rect.width / xCount, h = rect.height / rows;
            for (int i = 0; i < contents.Length; i++)
            {
                var cell = new Rect(rect.x + (i % xCount) * w, rect.y + (i / xCount) * h, w, h);
                if (DoClick(kind, cell, contents[i])) selected = i;
            }
            return selected;
        }

        internal static GUIContent[] Contents(string[] texts)
        {
            var r = new GUIContent[texts == null ? 0 : texts.Length];
            for (int i = 0; i < r.Length; i++) r[i] = new GUIContent(texts[i]);
            return r;
        }

        public static void Label(Rect position, string text) { Label(position, new GUIContent(text)); }
        /// <summary>
        /// The GUIStyle argument of these Label, Box, Button, Toggle and TextField overloads is
        /// dropped, so it changes neither the look nor the hit area. In Unity the style sets font,
        /// padding and background.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text)); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Label(position, content); }
        public static void Label(Rect position, GUIContent content) { Record("Label", Text(content), position, 0); Tip(position, content); }

        public static void Box(Rect position, string text) { Box(position, new GUIContent(text)); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text)); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Box(position, content); }
        public static void Box(Rect position, GUIContent content) { Record("Box", Text(content), position, 0); Tip(position, content); }

        public static void DrawTexture(Rect position, Texture image) { Record("Texture", image != null ? image.name : "", position, 0); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

        public static bool Button(Rect position, string text) { return DoClick("Button", position, new GUIContent(text)); }
        public static bool Button(Rect position, string text, GUIStyle style) { return DoClick("Button", position, new GUIContent(text)); }
        public static bool Button(Rect position, Texture image) { return DoClick("Button", position, new GUIContent(image)); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return DoClick("Button", position, new GUIContent(image)); }
        public static bool Button(Rect position, GUIContent content) { return DoClick("Button", position, content); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return DoClick("Button", position, content); }

        public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, new GUIContent(text)); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, new GUIContent(text)); }
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return Toggle(position, value, content); }
        public static bool Toggle(Rect position, bool value, GUIContent content) { return DoClick("Toggle", position, content) ? !value : value; }

        public static string TextField(Rect position, string text) { return DoTextField("TextField", position, text, -1, false, '\0'); }
        public static string TextField(Rect position, string text, int maxLength) { return DoTextField("TextField", position, text, maxLength, false, '\0'); }
        public static string TextField(Rect position, string text, GUIStyle style) { return DoTextField("TextField", position, text, -1, false, '\0'); }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return DoTextField("TextField", position, text, maxLength, false, '\0'); }
        public static string PasswordField(Rect position, string password, char maskChar) { return DoTextField("PasswordField", position, password, -1, false, maskChar); }
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return DoTextField("PasswordField", position, password, maxLength, false, maskChar); }
        public static string TextArea(Rect position, string text) { return DoTextField("TextArea", position, text, -1, true, '\0'); }
        public static string TextArea(Rect position, string text, int maxLength) { return DoTextField("TextArea", position, text, maxLength, true, '\0'); }

        /// <summary>
        /// Groups only shift coordinates here, and nothing is clipped to the group's rect. A
        /// control outside the group still draws and takes clicks, unlike Unity, which clips both.
        /// </summary>
        public static void BeginGroup(Rect position) { PushClip(position.position); }
        public static void BeginGroup(Rect position, GUIStyle style) { PushClip(position.position); }
        public static void BeginGroup(Rect position, string text, GUIStyle style) { PushClip(position.position); }
        public static void EndGroup() { PopClip(); }

        /// <summary>
        /// No scrollbars are drawn and the scroll wheel is not handled, so the returned position
        /// never changes. viewRect and the show-scrollbar flags are ignored, while Unity moves the
        /// view and clips content to position.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { PushClip(position.position - scrollPosition); return scrollPosition; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return BeginScrollView(position, scrollPosition, viewRect); }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return BeginScrollView(position, scrollPosition, viewRect); }
        public static void EndScrollView() { PopClip(); }
        public static void EndScrollView(bool handleScrollWheel) { PopClip(); }

        // A window's function is called at once, inside the window's rect; GUILayout in it lays out below the title bar.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return DoWindow(id, clientRect, func, new GUIContent(text), null); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return DoWindow(id, clientRect, func, new GUIContent(text), style); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return DoWindow(id, clientRect, func, content, null); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style) { return DoWindow(id, clientRect, func, content, style); }

        static Rect DoWindow(int id, Rect rect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            Record("Window", Text(content), rect, id);
            var pad = (style ?? skin.window).padding;
            PushClip(rect.position);
            GUILayoutUtility.BeginWindow(new Rect(pad.left, Mathf.Max(pad.top, 20), rect.width - pad.horizontal, rect.height - Mathf.Max(pad.top, 20) - pad.bottom));
            bool oldEnabled = enabled;
            try { if (func != null) func(id); }
            finally
            {
                enabled = oldEnabled;
                GUILayoutUtility.EndWindow();
                PopClip();
            }
            var e = Event.current;
            if (e != null && e.type == EventType.MouseDown && rect.Contains(e.mousePosition)) e.Use();
            return rect;
        }

        /// <summary>
        /// Dragging and ordering windows do nothing here, so a window keeps the rect it was given.
        /// In Unity, DragWindow lets the user move the window, and the other methods change drawing
        /// and focus order.
        /// </summary>
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void BringWindowToFront(int windowID) { }
        public static void FocusWindow(int windowID) { }
    }
}
