// Part of the Unity engine stand-in: shaders are named handles; global values are held.
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly List<string> names = new List<string>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public bool isSupported { get { return true; } }
		public int renderQueue { get { return 2000; } }

		public static Shader Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			Shader s;
			// Any non-empty name yields a shader here, created on first request, whereas Unity
			// returns null for a shader it cannot find.
			if (!shaders.TryGetValue(name, out s)) { s = new Shader { name = name }; shaders[name] = s; }
			return s;
		}
		public static int PropertyToID(string name) {
			int id;
			if (!ids.TryGetValue(name, out id)) { id = names.Count; names.Add(name); ids[name] = id; }
			return id;
		}
		internal static string IDToName(int id) { return id >= 0 && id < names.Count ? names[id] : "#" + id; }
		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
	}
}
