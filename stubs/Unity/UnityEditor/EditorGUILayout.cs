// Part of the Unity engine stand-in (editor side).
using System;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	// Laid out with GUILayout, so that fed input (clicks, typed text) reaches the fields that take it.
	public sealed class EditorGUILayout
	{
		/// <summary>
		/// An empty Rect is returned here (and by the BeginVertical overloads), while Unity returns
		/// the rectangle of the group it opens.
		/// </summary>
		public static Rect BeginHorizontal(params GUILayoutOption[] options) { GUILayout.BeginHorizontal(options); return new Rect(); }
		public static void EndHorizontal() { GUILayout.EndHorizontal(); }
		public static Rect BeginVertical(params GUILayoutOption[] options) { GUILayout.BeginVertical(options); return new Rect(); }
		public static Rect BeginVertical(GUIStyle style, params GUILayoutOption[] options) { GUILayout.BeginVertical(style, options); return new Rect(); }
		public static Rect BeginVertical(string style, params GUILayoutOption[] options) { GUILayout.BeginVertical(options); return new Rect(); }
		public static void EndVertical() { GUILayout.EndVertical(); }
		public static void Space() { GUILayout.Space(6f); }
		public static void Separator() { GUILayout.Space(6f); }

		public static void PrefixLabel(string label) { GUILayout.Label(label); }
		public static void LabelField(string label, params GUILayoutOption[] options) { GUILayout.Label(label, options); }
		public static void LabelField(string label, GUIStyle style, params GUILayoutOption[] options) { GUILayout.Label(label, style, options); }
		/// <summary>
		/// The MessageType is ignored and no icon is drawn, as it is in Unity; only the text is
		/// shown, in the help box style.
		/// </summary>
		public static void HelpBox(string message, MessageType type) { GUILayout.Label(message, EditorStyles.helpBox); }
		public static void HelpBox(string message, MessageType type, bool wide) { GUILayout.Label(message, EditorStyles.helpBox); }

		public static bool Toggle(string label, bool value, params GUILayoutOption[] options) { return GUILayout.Toggle(value, label, options); }
		public static bool Foldout(bool foldout, string content) { return GUILayout.Toggle(foldout, content); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUILayout.TextField(text ?? "", options); }
		/// <summary>
		/// The password is shown as typed; Unity's field masks each character.
		/// </summary>
		public static string PasswordField(string password, params GUILayoutOption[] options) { return GUILayout.TextField(password ?? "", options); }

		public static float FloatField(string label, float value, params GUILayoutOption[] options)
		{
			return float.TryParse(Labelled(label, value.ToString(CultureInfo.InvariantCulture), options), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : value;
		}

		public static int IntField(string label, int value, params GUILayoutOption[] options)
		{
			return int.TryParse(Labelled(label, value.ToString(CultureInfo.InvariantCulture), options), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : value;
		}

		static string Labelled(string label, string text, GUILayoutOption[] options)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(label);
			text = GUILayout.TextField(text, options);
			GUILayout.EndHorizontal();
			return text;
		}

		/// <summary>
		/// No slider is drawn and input cannot change the value; it is only clamped to the range,
		/// so 12 with a range of 0 to 10 gives 10.
		/// </summary>
		public static int IntSlider(GUIContent label, int value, int leftValue, int rightValue, params GUILayoutOption[] options)
		{
			GUILayout.Label(label.text);
			return Math.Max(leftValue, Math.Min(rightValue, value));
		}

		// Pop-ups, pickers and colour fields: no pop-up window is opened, so the value stays.
		public static int Popup(string label, int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options) { GUILayout.Label(label); return UnityEngine.StandIn.GuiInput.Choose(displayedOptions, selectedIndex); }
		public static int Popup(GUIContent label, int selectedIndex, GUIContent[] displayedOptions, params GUILayoutOption[] options) { GUILayout.Label(label.text); return UnityEngine.StandIn.GuiInput.Choose(Array.ConvertAll(displayedOptions, o => o.text), selectedIndex); }
		/// <summary>
		/// Nothing is drawn and no input is read, so the value passed in always comes back, unlike
		/// Unity's pop-up; ObjectField below does the same.
		/// </summary>
		public static int IntPopup(int selectedValue, string[] displayedOptions, int[] optionValues, params GUILayoutOption[] options) { return selectedValue; }
		public static Enum EnumPopup(Enum selected, params GUILayoutOption[] options) { string[] names = Enum.GetNames(selected.GetType()); int i = UnityEngine.StandIn.GuiInput.Choose(names, -1); return i < 0 ? selected : (Enum)Enum.Parse(selected.GetType(), names[i]); }
		public static Object ObjectField(Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) { return obj; }
		public static Color ColorField(string label, Color value, params GUILayoutOption[] options) { GUILayout.Label(label); return value; }
		public static Vector3 Vector3Field(string label, Vector3 value, params GUILayoutOption[] options) { GUILayout.Label(label); return value; }

		public static bool PropertyField(SerializedProperty property, params GUILayoutOption[] options) { return PropertyField(property, null, false, options); }
		public static bool PropertyField(SerializedProperty property, bool includeChildren, params GUILayoutOption[] options) { return PropertyField(property, null, includeChildren, options); }
		public static bool PropertyField(SerializedProperty property, GUIContent label, params GUILayoutOption[] options) { return PropertyField(property, label, false, options); }

		// Booleans, text and numbers are editable; the other kinds show their label. Children are drawn when asked and expanded.
		public static bool PropertyField(SerializedProperty property, GUIContent label, bool includeChildren, params GUILayoutOption[] options)
		{
			if (property == null) return false;
			if (Drawers.Draw(property, label)) return false;
			string text = label?.text ?? property.displayName;
			switch (property.propertyType)
			{
				case SerializedPropertyType.Boolean:
					bool b = GUILayout.Toggle(property.boolValue, text, options);
					if (b != property.boolValue) property.boolValue = b;
					return false;
				case SerializedPropertyType.String:
					GUILayout.BeginHorizontal();
					GUILayout.Label(text);
					string s = GUILayout.TextField(property.stringValue, options);
					GUILayout.EndHorizontal();
					if (s != property.stringValue) property.stringValue = s;
					return false;
				case SerializedPropertyType.Integer:
					int i = IntField(text, property.intValue, options);
					if (i != property.intValue) property.intValue = i;
					return false;
				case SerializedPropertyType.Float:
					float f = FloatField(text, property.floatValue, options);
					if (f != property.floatValue) property.floatValue = f;
					return false;
			}
			// Enums, colours, vectors, object references and the other kinds only show a label
			// here, where Unity draws an editable field for each.
			if (!property.hasVisibleChildren) { GUILayout.Label(text, options); return false; }
			property.isExpanded = GUILayout.Toggle(property.isExpanded, text);
			if (!includeChildren) return property.isExpanded;
			if (property.isExpanded)
			{
				var child = property.Copy();
				var end = property.GetEndProperty();
				EditorGUI.indentLevel++;
				for (bool more = child.NextVisible(true); more && !SerializedProperty.EqualContents(child, end); more = child.NextVisible(false))
					PropertyField(child, null, true);
				EditorGUI.indentLevel--;
			}
			return false;
		}
	}
}
