// Part of the Unity engine stand-in: loads TextAssets from a folder, and objects that code registered under a path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_textExt = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, List<Object>> s_registered = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

		// Stand-in: the folder that plays the part of the project's Resources folders.
		public static string Root { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		// Stand-in: makes Load(path) return obj (e.g. a prefab built by code).
		public static void Register(string path, Object obj)
		{
			path = Norm(path);
			if (!s_registered.TryGetValue(path, out var l)) s_registered[path] = l = new List<Object>();
			l.Add(obj);
		}
		internal static void StandInReset() => s_registered.Clear();
		static string Norm(string p) => (p ?? "").Replace('\\', '/').Trim('/');

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type)
		{
			path = Norm(path);
			if (s_registered.TryGetValue(path, out var l))
				foreach (var o in l) if (o != null && Matches(o, type)) return Pick(o, type);
			// From disk, only text files with a listed extension load, and only as TextAssets;
			// Unity loads any asset type from Resources folders.
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				var file = FindFile(path);
				if (file != null) return new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
			}
			return null;
		}
		static bool Matches(Object o, Type type) => type.IsInstanceOfType(o) || (typeof(Component).IsAssignableFrom(type) && o is GameObject g && g.GetComponent(type) != null);
		static Object Pick(Object o, Type type) => type.IsInstanceOfType(o) ? o : ((GameObject)o).GetComponent(type);
		static string FindFile(string path)
		{
			var dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			var stem = Path.GetFileName(path);
			foreach (var f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == stem && Array.IndexOf(s_textExt, Path.GetExtension(f).ToLowerInvariant()) >= 0) return f;
			return null;
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
		public static Object[] LoadAll(string path, Type type)
		{
			path = Norm(path);
			var r = new List<Object>();
			foreach (var kv in s_registered)
				if (path.Length == 0 || kv.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
					foreach (var o in kv.Value) if (o != null && Matches(o, type)) r.Add(Pick(o, type));
			var dir = Path.Combine(Root, path);
			if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
				foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
					if (Array.IndexOf(s_textExt, Path.GetExtension(f).ToLowerInvariant()) >= 0)
						r.Add(new TextAsset(File.ReadAllBytes(f), Path.GetFileNameWithoutExtension(f)));
			return r.ToArray();
		}
		/// <summary>
		/// Here the operation is already complete on return, unlike Unity, where it finishes over
		/// later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.StandInComplete(); return op; }
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// Always null here; Unity returns the named built-in asset, such as a default font or
		/// mesh.
		/// </summary>
		public static T GetBuiltinResource<T>(string path) where T : Object => null;
	}
}
