// Part of the Unity engine stand-in (editor side).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEditor
{
	public class EditorWindow : ScriptableObject
	{
		internal static readonly List<EditorWindow> open = new List<EditorWindow>();

		public GUIContent titleContent = new GUIContent("");
		public Rect position = new Rect(0, 0, 640, 480);
		public Vector2 minSize;
		public Vector2 maxSize = new Vector2(4000, 4000);

		public static T GetWindow<T>() where T : EditorWindow { return (T)GetWindow(typeof(T), false, null, true); }
		public static T GetWindow<T>(bool utility, string title, bool focus) where T : EditorWindow { return (T)GetWindow(typeof(T), utility, title, focus); }
		public static EditorWindow GetWindow(Type t, bool utility, string title) { return GetWindow(t, utility, title, true); }

		// Returns the open window of this type, or creates it (OnEnable is called) and opens it.
		public static EditorWindow GetWindow(Type t, bool utility, string title, bool focus)
		{
			var w = open.FirstOrDefault(x => x != null && x.GetType() == t);
			if (w == null)
			{
				w = (EditorWindow)Activator.CreateInstance(t, true);
				w.titleContent = new GUIContent(title ?? t.Name);
				open.Add(w);
				StandIn.Menu.Call(w, "Awake");
				StandIn.Menu.Call(w, "OnEnable");
			}
			else if (title != null) w.titleContent = new GUIContent(title);
			return w;
		}

		public void Show() { if (!open.Contains(this)) open.Add(this); }
		public void Close()
		{
			if (!open.Remove(this)) return;
			StandIn.Menu.Call(this, "OnDisable");
			StandIn.Menu.Call(this, "OnDestroy");
		}
		/// <summary>
		/// Repaint and the two window-group calls below do nothing here; in Unity, Repaint asks the
		/// window to redraw.
		/// </summary>
		public void Repaint() { }
		public void BeginWindows() { }
		public void EndWindows() { }
	}

	public sealed class SceneView : EditorWindow
	{
		public static SceneView lastActiveSceneView { get; set; }
		public Camera camera { get; set; }
	}
}
