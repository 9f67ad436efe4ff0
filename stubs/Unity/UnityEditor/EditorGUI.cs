// Part of the Unity engine stand-in (editor side).
using UnityEngine;

namespace UnityEditor
{
	public sealed class EditorGUI
	{
		public static int indentLevel { get; set; }

		/// <summary>
		/// The label comes back unchanged; Unity also marks prefab overrides and adds the
		/// property's context menu.
		/// </summary>
		public static GUIContent BeginProperty(Rect totalPosition, GUIContent label, SerializedProperty property) { return label; }
		public static void EndProperty() { }
		public static void LabelField(Rect position, string label) { GUI.Label(position, label); }
		/// <summary>
		/// The MessageType is ignored and the message is a plain label, where Unity draws a boxed
		/// message with an icon.
		/// </summary>
		public static void HelpBox(Rect position, string message, MessageType type) { GUI.Label(position, message); }

		public static bool PropertyField(Rect position, SerializedProperty property, GUIContent label)
		{
			// This only shows the label and, for strings, the value; nothing can be edited and
			// false is always returned, unlike Unity's field.
			GUI.Label(position, (label?.text ?? property.displayName) + ": " + (property.propertyType == SerializedPropertyType.String ? property.stringValue : ""));
			return false;
		}
	}

	public sealed class EditorGUIUtility
	{
		public static float labelWidth { get; set; } = 150f;
		public static string systemCopyBuffer { get; set; } = "";
		public static void AddCursorRect(Rect position, MouseCursor mouse) { }

		// Loads from "Assets/Editor Default Resources/", as Unity does.
		public static Object Load(string path)
		{
			return AssetDatabase.LoadAssetAtPath<Object>("Assets/Editor Default Resources/" + path);
		}
	}

	public sealed class EditorStyles
	{
		static GUIStyle Make(ref GUIStyle s) { return s ??= new GUIStyle(); }
		static GUIStyle _label, _boldLabel, _miniLabel, _miniBoldLabel, _wordWrappedLabel, _wordWrappedMiniLabel, _helpBox, _miniButton, _toggle, _toolbar;
		public static GUIStyle label { get { return Make(ref _label); } }
		public static GUIStyle boldLabel { get { return Make(ref _boldLabel); } }
		public static GUIStyle miniLabel { get { return Make(ref _miniLabel); } }
		public static GUIStyle miniBoldLabel { get { return Make(ref _miniBoldLabel); } }
		public static GUIStyle wordWrappedLabel { get { return Make(ref _wordWrappedLabel); } }
		public static GUIStyle wordWrappedMiniLabel { get { return Make(ref _wordWrappedMiniLabel); } }
		public static GUIStyle helpBox { get { return Make(ref _helpBox); } }
		public static GUIStyle miniButton { get { return Make(ref _miniButton); } }
		public static GUIStyle toggle { get { return Make(ref _toggle); } }
		public static GUIStyle toolbar { get { return Make(ref _toolbar); } }
	}
}
