/*
 * Adds two editor menu commands for inspecting a scene. One copies the hierarchy path of the
 * selected GameObject to the clipboard, and its validator enables it only when exactly one object
 * is selected. The other tallies every GameObject found in the scene by name into three
 * dictionaries, logs the totals and most frequent names, then opens the Console.
 */
using UnityEngine;
using UnityEditor;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Provides tools which could be used to check if a project seems clean or not.
/// </summary>
static class ReviewTools
{
	/// <summary>
	/// Copies the path describing where this object is.
	/// </summary>
	[MenuItem("GameObject/Object/Copy Path")]
	private static void CopyPath()
	{
		GameObject g = Selection.activeGameObject;
		if (g == null)
			return;
		// Built from the leaf upward: for A > B > C this gives "/B/C", then "/A/B/C". A root
		// object yields its bare name with no slash.
		string path = g.name;
		while (g.transform.parent != null)
		{
			g = g.transform.parent.gameObject;
			path = string.Format("/{0}/{1}", g.name, path.TrimStart('/'));
		}
		EditorGUIUtility.systemCopyBuffer = path;
	}
	[MenuItem("GameObject/Object/Copy Path", true)]
	private static bool CopyPathValidation()
	{
		return Selection.gameObjects.Length == 1;
	}

	/// <summary>
	/// Counts the game objects in the current loaded scene, and reports how many of these could be considered redundant/non-static.
	/// </summary>
	[MenuItem("Space/Region Tools/Review/Count Game Objects")]
	public static void CountObjects()
	{
		GameObject[] gos = Object.FindObjectsOfType<GameObject>();
		int goCount = gos.Length;
		int redCount = 0;
		int statCount = 0;
		// Each dictionary maps an object name to how many objects share it.
		Dictionary<string, int> redundant = new Dictionary<string, int>();
		Dictionary<string, int> total = new Dictionary<string, int>();
		Dictionary<string, int> nonStatic = new Dictionary<string, int>();
		foreach (GameObject g in gos)
		{
			if (!total.ContainsKey(g.name))
				total[g.name] = 0;
			total[g.name]++;
			// Redundant means the object's only component is its Transform and it has zero or one
			// child.
			bool containsNonTransformComponent = false;
			Component[] components = g.GetComponents<Component>();
			foreach (var c in components)
			{
				if (!(c is Transform))
				{
					containsNonTransformComponent = true;
					break;
				}
			}
			if (containsNonTransformComponent)
			{
				if (components.Any(c => c is MeshRenderer))
				{
					// An object counts as non-static if it has a MeshRenderer but lacks either
					// flag, and it has no Tree component.
					bool isStatic = GameObjectUtility.AreStaticEditorFlagsSet(g, StaticEditorFlags.BatchingStatic) && GameObjectUtility.AreStaticEditorFlagsSet(g, StaticEditorFlags.ContributeGI);
					if (!isStatic)
					{
						if (!components.Any(c => c is Tree))
						{
							if (!nonStatic.ContainsKey(g.name))
								nonStatic[g.name] = 0;
							nonStatic[g.name]++;
							statCount++;
						}
					}
				}
			}
			if (!containsNonTransformComponent && g.transform.childCount < 2)
			{
				if (!redundant.ContainsKey(g.name))
					redundant[g.name] = 0;
				redundant[g.name]++;
				redCount++;
			}
		}
		Debug.Log("Scene has " + goCount + " objects, " + redCount + " could be considered redundant, " + statCount + " are not static but might want to be.");
		// The pairs are sorted in descending order, so TakeWhile keeps every name with at least 50
		// entries. Non-static names are capped at the ten most frequent.
		var doub = redundant.OrderByDescending(r => r.Value).TakeWhile(w => w.Value >= 50);
		var tota = total.OrderByDescending(r => r.Value).TakeWhile(w => w.Value >= 50);
		var stat = nonStatic.OrderByDescending(r => r.Value).Take(10);
		foreach (var obj in doub)
			Debug.Log("Redundant " + obj.Key + " (" + obj.Value + " entries)");
		foreach (var obj in tota)
			Debug.Log("Total " + obj.Key + " (" + obj.Value + " entries)");
		foreach (var obj in stat)
			Debug.Log("Non-static " + obj.Key + " (" + obj.Value + " entries)");

		EditorApplication.ExecuteMenuItem("Window/Console");
	}
}
