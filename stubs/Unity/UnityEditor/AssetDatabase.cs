// Part of the Unity engine stand-in (editor side).
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	// A folder-backed asset store: paths are relative to the project folder (the working directory), as in Unity.
	// Objects created or loaded are kept by path; files on disk are read when asked for (images become Texture2D).
	public sealed class AssetDatabase
	{
		static readonly Dictionary<string, Object> byPath = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<Object, string> byObject = new Dictionary<Object, string>();
		static readonly Dictionary<string, string> guidToPath = new Dictionary<string, string>();

		static string Norm(string path) { return (path ?? "").Replace('\\', '/').Trim(); }

		internal static string Guid(string path)
		{
			path = Norm(path);
			// The GUID is the MD5 of the lower-cased path, so the same path always gives the same
			// GUID. Unity assigns a random GUID and keeps it in the .meta file.
			var g = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(path.ToLowerInvariant()))).ToLowerInvariant();
			guidToPath[g] = path;
			return g;
		}

		static void Keep(string path, Object obj)
		{
			if (byPath.TryGetValue(path, out var old) && old != null) byObject.Remove(old);
			byPath[path] = obj;
			byObject[obj] = path;
			Guid(path);
		}

		internal static void Forget(string path)
		{
			if (byPath.TryGetValue(path, out var old) && old != null) byObject.Remove(old);
			byPath.Remove(path);
		}

		static bool Exists(string path) { return byPath.ContainsKey(path) || File.Exists(path) || Directory.Exists(path); }

		public static void CreateAsset(Object asset, string path)
		{
			path = Norm(path);
			asset.name = Path.GetFileNameWithoutExtension(path);
			Keep(path, asset);
			var dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			// The file holds only a type marker, not the object's data. Unity serializes the asset
			// itself into the file.
			File.WriteAllText(path, "%YAML 1.1\n# asset kept by the Unity stand-in: " + asset.GetType().FullName + "\n");
		}

		// Used by PrefabUtility: keeps the object at the path and writes its placeholder file.
		internal static void KeepAsset(string path, Object asset)
		{
			path = Norm(path);
			Keep(path, asset);
			var dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			if (!File.Exists(path)) File.WriteAllText(path, "%YAML 1.1\n# prefab kept by the Unity stand-in\n");
		}

		public static bool DeleteAsset(string path)
		{
			path = Norm(path);
			bool found = Exists(path);
			Forget(path);
			AssetImporter.Forget(path);
			if (File.Exists(path)) File.Delete(path);
			else if (Directory.Exists(path)) Directory.Delete(path, true);
			if (File.Exists(path + ".meta")) File.Delete(path + ".meta");
			return found;
		}

		public static string GetAssetPath(Object asset)
		{
			if (asset == null) return "";
			if (byObject.TryGetValue(asset, out var p)) return p;
			var go = asset as GameObject ?? (asset as Component)?.gameObject;
			if (go != null && go != asset)
			{
				if (byObject.TryGetValue(go, out p)) return p;
			}
			if (go != null && go.transform.root.gameObject != go && byObject.TryGetValue(go.transform.root.gameObject, out p)) return p;
			return "";
		}

		public static T LoadAssetAtPath<T>(string assetPath) where T : Object
		{
			var o = LoadMainAssetAtPath(assetPath);
			if (o is T t) return t;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent(typeof(T)) as T;
			return null;
		}

		public static Object LoadMainAssetAtPath(string assetPath)
		{
			var path = Norm(assetPath);
			if (byPath.TryGetValue(path, out var o) && o != null) return o;
			if (!File.Exists(path)) return null;
			switch (Path.GetExtension(path).ToLowerInvariant())
			{
				// Only png and jpg files on disk load here, as Texture2D. Unity loads any imported
				// asset type.
				case ".png": case ".jpg": case ".jpeg":
					var tex = new Texture2D(2, 2);
					tex.LoadImage(File.ReadAllBytes(path));
					tex.name = Path.GetFileNameWithoutExtension(path);
					Keep(path, tex);
					return tex;
			}
			return null;
		}

		public static string GUIDToAssetPath(string guid)
		{
			// Only GUIDs this stub has produced through Guid map back to a path.
			return guid != null && guidToPath.TryGetValue(guid.ToLowerInvariant(), out var p) && Exists(p) ? p : "";
		}

		// Filter: words of the name, and "t:Type" (the type or a base type's name).
		public static string[] FindAssets(string filter)
		{
			var words = (filter ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var types = words.Where(w => w.StartsWith("t:")).Select(w => w.Substring(2)).ToList();
			var names = words.Where(w => !w.StartsWith("t:")).ToList();
			var paths = new HashSet<string>(byPath.Keys, StringComparer.OrdinalIgnoreCase);
			if (Directory.Exists("Assets"))
				foreach (var f in Directory.EnumerateFiles("Assets", "*", SearchOption.AllDirectories))
					if (!f.EndsWith(".meta")) paths.Add(Norm(f));
			var found = new List<string>();
			foreach (var p in paths.OrderBy(p => p, StringComparer.Ordinal))
			{
				var file = Path.GetFileNameWithoutExtension(p);
				if (!names.All(n => file.IndexOf(n, StringComparison.OrdinalIgnoreCase) >= 0)) continue;
				if (types.Count > 0)
				{
					var o = LoadMainAssetAtPath(p);
					if (o == null || !types.Any(t => IsOfType(o, t))) continue;
				}
				found.Add(Guid(p));
			}
			return found.ToArray();
		}

		static bool IsOfType(Object o, string typeName)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
				if (string.Equals(t.Name, typeName, StringComparison.OrdinalIgnoreCase)) return true;
			return o is GameObject go && go.GetComponents<Component>().Any(c => c != null && IsOfType(c, typeName));
		}

		public static string GenerateUniqueAssetPath(string path)
		{
			path = Norm(path);
			if (!Exists(path)) return path;
			var dir = Path.GetDirectoryName(path)?.Replace('\\', '/');
			var name = Path.GetFileNameWithoutExtension(path);
			var ext = Path.GetExtension(path);
			for (int i = 1; ; i++)
			{
				var p = (string.IsNullOrEmpty(dir) ? "" : dir + "/") + name + " " + i + ext;
				if (!Exists(p)) return p;
			}
		}

		public static string[] GetDependencies(string pathName) { return GetDependencies(new[] { pathName }, true); }
		public static string[] GetDependencies(string pathName, bool recursive) { return GetDependencies(new[] { pathName }, recursive); }
		public static string[] GetDependencies(string[] pathNames) { return GetDependencies(pathNames, true); }

		// The paths themselves, and the asset paths of the objects that the kept assets reference.
		public static string[] GetDependencies(string[] pathNames, bool recursive)
		{
			var result = new List<string>();
			foreach (var p in pathNames.Select(Norm).Where(p => p.Length > 0))
			{
				result.Add(p);
				var o = LoadMainAssetAtPath(p);
				var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(p); // a loaded scene: what its objects use
				var roots = o != null ? new[] { o } : scene.IsValid() && scene.path == p ? scene.GetRootGameObjects() : null;
				if (roots == null) continue;
				result.AddRange(EditorUtility.CollectDependencies(roots).Select(GetAssetPath).Where(d => d.Length > 0));
			}
			return result.Distinct().ToArray();
		}

		/// <summary>
		/// These do nothing in this stub. In Unity they import changed files, refresh the asset
		/// database and write unsaved assets to disk.
		/// </summary>
		public static void ImportAsset(string path) { }
		public static void Refresh() { }
		public static void SaveAssets() { }
		public static void StartAssetEditing() { }
		public static void StopAssetEditing() { }

		// Writes a .unitypackage (gzipped tar: <guid>/asset and <guid>/pathname) of the files that exist on disk.
		public static void ExportPackage(string[] assetPathNames, string fileName, ExportPackageOptions flags)
		{
			var dir = Path.GetDirectoryName(fileName);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			using (var gz = new GZipStream(File.Create(fileName), CompressionLevel.Optimal))
			using (var tar = new TarWriter(gz, TarEntryFormat.Ustar, false))
			{
				foreach (var p in assetPathNames.Select(Norm).Distinct())
				{
					if (!File.Exists(p)) continue;
					var g = Guid(p);
					tar.WriteEntry(p, g + "/asset");
					var name = new UstarTarEntry(TarEntryType.RegularFile, g + "/pathname") { DataStream = new MemoryStream(Encoding.UTF8.GetBytes(p)) };
					tar.WriteEntry(name);
				}
			}
			Debug.Log("Exported package " + fileName);
		}
	}
}
