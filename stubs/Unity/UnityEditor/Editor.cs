// Part of the Unity engine stand-in (editor side).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	public class Editor : ScriptableObject
	{
		Object[] _targets = new Object[0];
		SerializedObject _serializedObject;

		public Object target
		{
			get { return _targets.Length > 0 ? _targets[0] : null; }
			set { _targets = new[] { value }; _serializedObject = null; }
		}
		public Object[] targets { get { return _targets; } }
		public SerializedObject serializedObject { get { return _serializedObject ??= new SerializedObject(_targets); } }

		public virtual void OnInspectorGUI() { DrawDefaultInspector(); }

		public bool DrawDefaultInspector()
		{
			var it = serializedObject.GetIterator();
			bool enter = true;
			while (it.NextVisible(enter)) { EditorGUILayout.PropertyField(it, true); enter = false; }
			return serializedObject.ApplyModifiedProperties();
		}

		/// <summary>
		/// This does nothing here; in Unity it asks the Inspector to redraw.
		/// </summary>
		public void Repaint() { }

		// Finds the [CustomEditor] for the object's type (the plain Editor when there is none); OnEnable is called.
		public static Editor CreateEditor(Object obj)
		{
			var type = obj.GetType();
			var editorType = StandIn.Menu.AllTypes()
				.Where(t => typeof(Editor).IsAssignableFrom(t) && !t.IsAbstract)
				.SelectMany(t => t.GetCustomAttributes<CustomEditor>().Select(a => new { t, a }))
				.Where(x => x.a.inspectedType == type || (x.a.editorForChildClasses && x.a.inspectedType.IsAssignableFrom(type)))
				.OrderBy(x => x.a.inspectedType == type ? 0 : 1).Select(x => x.t).FirstOrDefault() ?? typeof(Editor);
			var e = (Editor)Activator.CreateInstance(editorType, true);
			e.target = obj;
			StandIn.Menu.Call(e, "OnEnable");
			return e;
		}

		// Several objects, as the Inspector shows them: a custom editor only when it can edit several at once.
		public static Editor CreateEditor(Object[] targetObjects)
		{
			var e = CreateEditor(targetObjects[0]);
			if (targetObjects.Length > 1 && !e.GetType().IsDefined(typeof(CanEditMultipleObjects), true)) e = CreateInstance<Editor>();
			e._targets = targetObjects;
			e._serializedObject = null;
			return e;
		}
	}

	public abstract class PropertyDrawer
	{
		public PropertyAttribute attribute { get; internal set; }
		public FieldInfo fieldInfo { get; internal set; }
		public virtual void OnGUI(Rect position, SerializedProperty property, GUIContent label) { EditorGUI.PropertyField(position, property, label); }
		public virtual float GetPropertyHeight(SerializedProperty property, GUIContent label) { return 16f; }
	}

	public abstract class DecoratorDrawer
	{
		public PropertyAttribute attribute { get; internal set; }
		public virtual void OnGUI(Rect position) { }
		public virtual float GetHeight() { return 16f; }
	}
}
