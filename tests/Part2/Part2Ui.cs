using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The host's part for window tests: the UI root as the scene holds it, and a window prefab in its plainest form
// (the component, and a blank child for each UI field it references).
static class Part2Ui
{
	/// <summary>
	/// Builds the UI root and stores a window prefab in the named UIManager field; returns that
	/// prefab.
	/// </summary>
	public static GameObject Root(string prefabField, Type window)
	{
		var root = new GameObject("UI");
		root.AddComponent<CanvasScaler>();
		var ui = root.AddComponent<UIManager>();
		ui.CanvasScaler = root.GetComponent<CanvasScaler>();
		ui.FullScreenFitter = new GameObject("FullScreenFitter");
		new GameObject("ToolTip").AddComponent<ToolTipBaseInternal>();
		var prefab = Prefab(window);
		typeof(UIManager).GetField(prefabField).SetValue(ui, prefab);
		return prefab;
	}

	public static GameObject Prefab(Type type)
	{
		var prefab = new GameObject(type.Name);
		// Inactive so the component's Awake waits until its fields are filled in.
		prefab.SetActive(false);
		prefab.AddComponent<RectTransform>();
		Component component = prefab.AddComponent(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = field.FieldType;
			// Abstract types can't be added as components, fields already set are kept, and only
			// components and GameObjects get a child.
			if (t.IsAbstract || field.GetValue(component) != null || !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
				continue;
			var child = new GameObject(field.Name);
			child.transform.SetParent(prefab.transform);
			// A Transform can't be added as a component, so the child's own one is used.
			field.SetValue(component, t == typeof(GameObject) ? child : t == typeof(Transform) ? child.transform : child.AddComponent(t));
		}
		return prefab;
	}

	// The bundle window's prefab with its result-row template, behind a shown loading window; gives the shown rows' names.
	public static Func<string[]> BundleWin()
	{
		Prefab(typeof(LoadingWinBaseInternal)).SetActive(true);
		var prefab = Root("BundleWinPrefab", typeof(BundleWinBaseInternal));
		var row = Prefab(typeof(SearchResultItemBaseInternal));
		row.transform.SetParent(prefab.transform);
		prefab.GetComponent<BundleWinBaseInternal>().OriginalItemObj = row;
		return () => UIManager.BundleWin.GetComponentsInChildren<SearchResultItemBaseInternal>(true).Where(r => r.ItemInfo != null && r.gameObject.activeSelf).Select(r => r.NameTxt.text).ToArray();
	}
}
