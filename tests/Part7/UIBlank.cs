using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// What the scene and the prefabs give: the plainest object with the component and a blank child for each UI field it
// references (the project's own components filled the same way, and a named list-item template given its component).
static class UIBlank
{
	/// <summary>
	/// Depth 2: the project's components are filled two levels deep. Deeper ones get a bare
	/// component.
	/// </summary>
	public static T Build<T>(GameObject go = null, params (string field, Type type)[] items) where T : Component => (T)Build(typeof(T), go ?? new GameObject(typeof(T).Name), 2, items);

	static Component Build(Type type, GameObject go, int depth, (string field, Type type)[] items)
	{
		Component component = go.GetComponent(type) ?? go.AddComponent(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = field.FieldType;
			// Null arrays become empty, so code that loops over them finds nothing rather than
			// null.
			if (t.IsArray && field.GetValue(component) == null)
				field.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
			// Skips fields that are neither components nor GameObjects, abstract types, which
			// can't be added, and fields already set.
			if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) || t.IsAbstract || field.GetValue(component) as Object != null)
				continue;
			var child = new GameObject(field.Name);
			child.transform.SetParent(go.transform);
			// A named template's type comes first. Otherwise only the project's own non-Unity
			// types recurse, while depth remains.
			Type item = items.FirstOrDefault(i => i.field == field.Name).type ?? (t.Assembly == type.Assembly && t.Assembly != typeof(Object).Assembly && depth > 0 ? t : null);
			Component built = item != null ? Build(item, child, depth - 1, items) : null;
			// Templates are left inactive, so they aren't found as rows; every other child is
			// active.
			child.SetActive(!items.Any(i => i.field == field.Name));
			// A GameObject field gets the child, a Transform field its transform, anything else
			// the built or added component.
			field.SetValue(component, t == typeof(GameObject) ? child : t == typeof(Transform) ? child.transform : built ?? child.AddComponent(t));
		}
		return component;
	}

	// A window prefab on the scene's UIManager, as UIManager.X instantiates it.
	public static void Window<T>(string prefabField, params (string field, Type type)[] items) where T : Component
	{
		// The first window also builds the manager, tooltip and loading window, once.
		if (UIManager.Instance == null)
		{
			Build<UIManager>();
			Build<ToolTipBaseInternal>();
			Build<LoadingWinBaseInternal>();
		}
		var prefab = new GameObject(typeof(T).Name);
		prefab.AddComponent<RectTransform>();
		// The prefab stays inactive, so only instances run Awake.
		prefab.SetActive(false);
		Build<T>(prefab, items);
		// The prefab field is public on UIManager and set by name.
		typeof(UIManager).GetField(prefabField).SetValue(UIManager.Instance, prefab);
	}
}
