// Part of the Unity engine stand-in (editor side).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	// Dialogs and panels answer from StandIn.Answers (and are logged), as no user is there to click.
	public sealed class EditorUtility
	{
		public static bool DisplayDialog(string title, string message, string ok, string cancel = "")
		{
			bool answer = StandIn.Answers.Dialog;
			Debug.Log("[dialog] " + title + ": " + message + " -> " + (answer ? ok : cancel));
			return answer;
		}

		public static int DisplayDialogComplex(string title, string message, string ok, string cancel, string alt)
		{
			int answer = StandIn.Answers.DialogComplex;
			Debug.Log("[dialog] " + title + ": " + message + " -> " + new[] { ok, cancel, alt }[Math.Max(0, Math.Min(2, answer))]);
			return answer;
		}

		public static void DisplayProgressBar(string title, string info, float progress) { }
		public static void ClearProgressBar() { }

		public static string SaveFilePanel(string title, string directory, string defaultName, string extension) { return StandIn.Answers.Panel ?? ""; }
		public static string SaveFilePanelInProject(string title, string defaultName, string extension, string message, string path) { return StandIn.Answers.Panel ?? ""; }
		public static string SaveFolderPanel(string title, string folder, string defaultName) { return StandIn.Answers.Panel ?? ""; }
		public static string OpenFilePanelWithFilters(string title, string directory, string[] filters) { return StandIn.Answers.Panel ?? ""; }

		public static void SetDirty(Object target) { }

		// The objects that the roots reference, the roots and their children included.
		public static Object[] CollectDependencies(Object[] roots)
		{
			var found = new List<Object>();
			var seen = new HashSet<object>();
			foreach (var r in roots ?? new Object[0]) Visit(r, found, seen);
			return found.ToArray();
		}

		static void Visit(Object o, List<Object> found, HashSet<object> seen)
		{
			if (o == null || !seen.Add(o)) return;
			found.Add(o);
			if (o is GameObject go)
			{
				foreach (var c in go.GetComponentsInChildren<Component>(true)) { if (c == null) continue; Visit(c.gameObject, found, seen); Visit(c, found, seen); }
				return;
			}
			for (var t = o.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(o);
					if (v is GameObject || v is Component) continue;
					if (v is Object r) Visit(r, found, seen);
					else if ((v is IDictionary d ? d.Values : v) is IEnumerable e && !(v is string))
						foreach (var item in e) if (item is Object io && !(io is GameObject) && !(io is Component)) Visit(io, found, seen);
				}
		}
	}

	public sealed class EditorApplication
	{
		public static bool isSceneDirty { get { return false; } }
		public static string currentScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().path; } }

		// Runs a [MenuItem] of the project; Unity's own menus are not there (false is returned, as for a missing item).
		public static bool ExecuteMenuItem(string menuItemPath)
		{
			if (StandIn.Menu.Run(menuItemPath)) return true;
			Debug.LogError("ExecuteMenuItem failed because there is no menu named '" + menuItemPath + "'");
			return false;
		}

		// Called once per editor tick; in the stand-in, once per play-mode frame.
		public delegate void CallbackFunction();
		public static CallbackFunction update;
	}
}
