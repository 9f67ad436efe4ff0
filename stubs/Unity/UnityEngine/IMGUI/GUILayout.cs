// Part of the Unity engine stand-in: GUILayout, the GUI controls placed by the automatic layout (see GUILayoutUtility).
using System;

namespace UnityEngine
{
    public class GUILayout
    {
        const float H = GUILayoutUtility.LineHeight;

        static Rect R(GUIContent c, GUIStyle style, GUILayoutOption[] options, float h = H)
        {
            return GUILayoutUtility.DoRect(GUILayoutUtility.TextWidth(c, style), h, options);
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1 : 0); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1 : 0); }

        public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), null, options); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
        public static void Label(Texture image, params GUILayoutOption[] options) { Label(new GUIContent(image), null, options); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { Label(content, null, options); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            float h = style != null && style.fixedHeight > 0 ? style.fixedHeight : H;
            GUI.Label(R(content, style, options, h), content);
        }

        public static void Box(string text, params GUILayoutOption[] options) { GUI.Box(R(new GUIContent(text), null, options), new GUIContent(text)); }
        /// <summary>
        /// The style argument is dropped and the unstyled overload draws the box, whereas Unity
        /// draws it with the given style.
        /// </summary>
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(text, options); }

        public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), null, options); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(new GUIContent(image), null, options); }
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(image), style, options); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, null, options); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            float h = style != null && style.fixedHeight > 0 ? style.fixedHeight : H;
            return GUI.DoClick("Button", R(content, style, options, h), content);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text), null, options); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text), style, options); }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return Toggle(value, content, null, options); }
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.DoClick("Toggle", R(content, style, options), content) ? !value : value;
        }

        public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, -1, null, options); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return TextField(text, maxLength, null, options); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }
        /// <summary>
        /// The style is ignored and the field always gets a 100-wide, one-line-high rect before the
        /// options are applied; Unity sizes it from the style and text.
        /// </summary>
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.DoTextField("TextField", GUILayoutUtility.DoRect(100, H, options), text, maxLength, false, '\0');
        }

        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return PasswordField(password, maskChar, -1, options); }
        public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options)
        {
            return GUI.DoTextField("PasswordField", GUILayoutUtility.DoRect(100, H, options), password, maxLength, false, maskChar);
        }

        public static string TextArea(string text, params GUILayoutOption[] options) { return TextArea(text, -1, options); }
        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options)
        {
            int lines = (text ?? "").Split('\n').Length;
            return GUI.DoTextField("TextArea", GUILayoutUtility.DoRect(100, H * Mathf.Max(1, lines), options), text, maxLength, true, '\0');
        }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return Toolbar(selected, GUI.Contents(texts), null, options); }
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return Toolbar(selected, GUI.Contents(texts), style, options); }
        public static int Toolbar(int selected, GUIContent[] contents, params GUILayoutOption[] options) { return Toolbar(selected, contents, null, options); }
        /// <summary>
        /// The style is ignored, and the bar gets a fixed 100-wide, one-line rect whatever the
        /// number of buttons, where Unity sizes it from the style.
        /// </summary>
        public static int Toolbar(int selected, GUIContent[] contents, GUIStyle style, params GUILayoutOption[] options)
        {
            var rect = GUILayoutUtility.DoRect(100, H, options);
            return GUI.DoSelection("Toolbar", rect, selected, contents, contents == null ? 1 : contents.Length);
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, GUI.Contents(texts), xCount, options); }
        public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options)
        {
            int n = contents == null ? 0 : contents.Length, cols = Mathf.Max(1, xCount);
            var rect = GUILayoutUtility.DoRect(100, H * Mathf.Max(1, (n + cols - 1) / cols), options);
            return GUI.DoSelection("SelectionGrid", rect, selected, contents, cols);
        }

        public static void Space(float pixels) { GUILayoutUtility.DoSpace(pixels, false); }
        public static void FlexibleSpace() { GUILayoutUtility.DoSpace(0, true); }

        public static void BeginHorizontal(params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, options); }
        /// <summary>
        /// Both styled group overloads drop the style, while Unity uses it to draw a background and
        /// add its padding.
        /// </summary>
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, options); }
        public static void EndHorizontal() { GUILayoutUtility.EndGroup(); }
        public static void BeginVertical(params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, options); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, options); }
        public static void EndVertical() { GUILayoutUtility.EndGroup(); }

        public static void BeginArea(Rect screenRect) { GUILayoutUtility.BeginArea(screenRect); }
        /// <summary>
        /// The style is dropped, whereas Unity draws it as the area's background.
        /// </summary>
        public static void BeginArea(Rect screenRect, GUIStyle style) { GUILayoutUtility.BeginArea(screenRect); }
        public static void EndArea() { GUILayoutUtility.EndArea(); }

        // A scroll view is laid out as a vertical group; its contents are not moved by the scroll position.
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, options); return scrollPosition; }
        /// <summary>
        /// These overloads drop the scrollbar flags and styles, and they return the position passed
        /// in; Unity returns a changed position when the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, options); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, options); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, options); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, options); }
        public static void EndScrollView() { GUILayoutUtility.EndGroup(); }
    }
}
