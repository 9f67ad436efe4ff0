// Part of the Unity engine stand-in: a material holds its shader and property values; nothing is drawn.
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public int renderQueue = 2000;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) {
			shader = source.shader; renderQueue = source.renderQueue; name = source.name;
			foreach (var kv in source.props) props[kv.Key] = kv.Value;
		}

		T Get<T>(string key) { object v; return props.TryGetValue(key, out v) && v is T ? (T)v : default(T); }

		public Color color { get { return props.ContainsKey("_Color") ? Get<Color>("_Color") : Color.white; } set { props["_Color"] = value; } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { props["_MainTex"] = value; } }
		/// <summary>
		/// True only for names set on this material, unlike Unity, which answers from the shader's
		/// declared properties, set or not.
		/// </summary>
		public bool HasProperty(string name) { return props.ContainsKey(name); }
		public bool HasProperty(int nameID) { return props.ContainsKey(Shader.IDToName(nameID)); }
		public void SetFloat(string name, float value) { props[name] = value; }
		public void SetFloat(int nameID, float value) { props[Shader.IDToName(nameID)] = value; }
		public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) ? (v is int ? (int)v : v is float ? (float)v : 0f) : 0f; }
		public float GetFloat(int nameID) { return GetFloat(Shader.IDToName(nameID)); }
		public void SetInt(string name, int value) { props[name] = (float)value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetColor(string name, Color value) { props[name] = value; }
		public void SetColor(int nameID, Color value) { props[Shader.IDToName(nameID)] = value; }
		public Color GetColor(string name) { return Get<Color>(name); }
		public void SetVector(string name, Vector4 value) { props[name] = value; }
		public Vector4 GetVector(string name) { return Get<Vector4>(name); }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public void SetTexture(int nameID, Texture value) { props[Shader.IDToName(nameID)] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name); }
		public Texture GetTexture(int nameID) { return GetTexture(Shader.IDToName(nameID)); }
		/// <summary>
		/// Lists only textures set on this material, unlike Unity, which lists every texture
		/// property of the shader.
		/// </summary>
		public string[] GetTexturePropertyNames() { return props.Where(p => p.Value is Texture).Select(p => p.Key).ToArray(); }
		public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST.offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { props[name + "_ST.scale"] = value; }
		public bool SetPass(int pass) { return true; }
	}
}
