// Part of the Unity engine stand-in (editor side).
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEditor
{
	// A prefab asset is an inactive copy of the object tree, kept by AssetDatabase at its path;
	// instances made from it (or connected to it) remember it.
	public sealed class PrefabUtility
	{
		sealed class Link { public GameObject prefab; }
		sealed class Active { public bool value; }
		static readonly ConditionalWeakTable<GameObject, Link> links = new ConditionalWeakTable<GameObject, Link>();
		static readonly ConditionalWeakTable<GameObject, Active> activeOf = new ConditionalWeakTable<GameObject, Active>();

		static GameObject Copy(GameObject go)
		{
			bool was = go.activeSelf;
			go.SetActive(false);
			var copy = (GameObject)Object.Instantiate(go);
			go.SetActive(was);
			copy.name = go.name;
			activeOf.AddOrUpdate(copy, new Active { value = was });
			return copy;
		}

		static bool IsModel(string path)
		{
			var ext = Path.GetExtension(path).ToLowerInvariant();
			return ext == ".fbx" || ext == ".obj" || ext == ".dae" || ext == ".3ds" || ext == ".blend";
		}

		public static GameObject CreatePrefab(string path, GameObject go, ReplacePrefabOptions options)
		{
			var prefab = Copy(go);
			prefab.name = Path.GetFileNameWithoutExtension(path);
			AssetDatabase.KeepAsset(path, prefab);
			if ((options & ReplacePrefabOptions.ConnectToPrefab) != 0) links.AddOrUpdate(go, new Link { prefab = prefab });
			return prefab;
		}

		public static GameObject ReplacePrefab(GameObject go, Object targetPrefab, ReplacePrefabOptions options)
		{
			var path = AssetDatabase.GetAssetPath(targetPrefab);
			if (string.IsNullOrEmpty(path)) return null;
			return CreatePrefab(path, go, options);
		}

		public static Object InstantiatePrefab(Object target)
		{
			var prefab = target as GameObject;
			if (prefab == null) return null;
			var instance = (GameObject)Object.Instantiate(prefab);
			instance.name = prefab.name;
			instance.SetActive(!activeOf.TryGetValue(prefab, out var a) || a.value);
			links.AddOrUpdate(instance, new Link { prefab = prefab });
			return instance;
		}

		static GameObject GameObjectOf(Object o) { return o as GameObject ?? (o as Component)?.gameObject; }

		/// <summary>
		/// This stub never reports disconnected or missing instances, which Unity can report.
		/// </summary>
		public static PrefabType GetPrefabType(Object target)
		{
			var go = GameObjectOf(target);
			if (go == null) return PrefabType.None;
			var path = AssetDatabase.GetAssetPath(go);
			if (path.Length > 0) return IsModel(path) ? PrefabType.ModelPrefab : PrefabType.Prefab;
			var parent = GetPrefabParent(go);
			if (parent == null) return PrefabType.None;
			return IsModel(AssetDatabase.GetAssetPath(parent)) ? PrefabType.ModelPrefabInstance : PrefabType.PrefabInstance;
		}

		/// <summary>
		/// Returns the prefab root linked to the object or its nearest linked ancestor, even for a
		/// child or a Component, where Unity gives the matching child object or component.
		/// </summary>
		public static Object GetPrefabParent(Object source)
		{
			var go = GameObjectOf(source);
			for (var t = go?.transform; t != null; t = t.parent)
				if (links.TryGetValue(t.gameObject, out var l) && l.prefab != null) return l.prefab;
			return null;
		}

		public static Object GetPrefabObject(Object targetObject)
		{
			var go = GameObjectOf(targetObject);
			if (go == null) return null;
			return AssetDatabase.GetAssetPath(go).Length > 0 ? go.transform.root.gameObject : GetPrefabParent(go);
		}
	}
}
