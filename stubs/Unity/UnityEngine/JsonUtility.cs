// Part of the Unity engine stand-in: JSON over public and [SerializeField] fields, as Unity's serializer sees them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
			foreach (var t in chain)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Object.IsSerialized(f) && Supported(f.FieldType)) yield return f;
		}
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
		static bool Supported(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			var e = ElementType(t);
			if (e != null) return (t.IsArray ? t.GetArrayRank() == 1 : true) && ElementType(e) == null && Supported(e);
			if (t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || t == typeof(object) || t == typeof(decimal)) return false;
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t);
		}

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(w, obj, 0);
			return Encoding.UTF8.GetString(ms.ToArray());
		}
		static void WriteObject(Utf8JsonWriter w, object obj, int depth)
		{
			(obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			w.WriteStartObject();
			if (depth < 10)
				foreach (var f in Fields(obj.GetType()))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth);
				}
			w.WriteEndObject();
		}
		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
			if (t.IsEnum) { w.WriteNumberValue(System.Convert.ToInt64(v)); return; }
			if (t == typeof(float)) { w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t == typeof(double)) { w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
			if (t.IsPrimitive) { w.WriteRawValue(System.Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if (typeof(Object).IsAssignableFrom(t))
			{
				w.WriteStartObject();
				w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
				w.WriteEndObject();
				return;
			}
			var e = ElementType(t);
			if (e != null)
			{
				w.WriteStartArray();
				if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, e, depth + 1);
				w.WriteEndArray();
				return;
			}
			if (v == null) { try { v = Activator.CreateInstance(t, true); } catch { w.WriteStartObject(); w.WriteEndObject(); return; } }
			WriteObject(w, v, depth + 1);
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			var obj = Activator.CreateInstance(type, true);
			Read(Parse(json), obj);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			Read(Parse(json), objectToOverwrite);
		}
		static JsonElement Parse(string json)
		{
			try
			{
				using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
					return doc.RootElement.Clone();
			}
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
		}
		static void Read(JsonElement el, object obj)
		{
			if (el.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
			foreach (var f in Fields(obj.GetType()))
				if (el.TryGetProperty(f.Name, out var v))
					f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
			(obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}
		static object ReadValue(JsonElement v, Type t, object existing)
		{
			try
			{
				if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? existing : v.GetRawText();
				if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
				if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : Enum.Parse(t, v.GetString(), true);
				if (t.IsPrimitive)
				{
					if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return System.Convert.ChangeType(v.GetBoolean() ? 1 : 0, t);
					var s = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
					if (t == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
					if (t == typeof(double)) return double.Parse(s, CultureInfo.InvariantCulture);
					return System.Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
				}
				if (typeof(Object).IsAssignableFrom(t)) return existing;
				var e = ElementType(t);
				if (e != null)
				{
					if (v.ValueKind != JsonValueKind.Array) return existing;
					var items = new List<object>();
					foreach (var x in v.EnumerateArray()) items.Add(ReadValue(x, e, null));
					if (t.IsArray)
					{
						var a = Array.CreateInstance(e, items.Count);
						for (int i = 0; i < items.Count; i++) a.SetValue(items[i] ?? Default(e), i);
						return a;
					}
					var l = (IList)Activator.CreateInstance(t);
					foreach (var x in items) l.Add(x ?? Default(e));
					return l;
				}
				if (v.ValueKind != JsonValueKind.Object) return existing;
				var obj = existing ?? Activator.CreateInstance(t, true);
				Read(v, obj);
				return obj;
			}
			catch (Exception ex) when (!(ex is ArgumentException)) { return existing; }
		}
		static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) ? "" : Activator.CreateInstance(t, true);
	}
}
