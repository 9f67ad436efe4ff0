// Part of the Unity engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_instanceId = Interlocked.Increment(ref s_nextId);
		internal bool m_destroyed;
		string m_name = "";

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => m_name;
		internal virtual void SetName(string v) => m_name = v ?? "";
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() => m_instanceId;
		public override int GetHashCode() => m_instanceId;
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => PlayMode.ScheduleDestroy(obj, 0f);
		public static void Destroy(Object obj, float t) => PlayMode.ScheduleDestroy(obj, t);
		public static void DestroyObject(Object obj) => PlayMode.ScheduleDestroy(obj, 0f);
		public static void DestroyObject(Object obj, float t) => PlayMode.ScheduleDestroy(obj, t);
		public static void DestroyImmediate(Object obj) => PlayMode.DestroyNow(obj);
		/// <summary>
		/// The allowDestroyingAssets flag is ignored here; Unity refuses to destroy an asset unless
		/// it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => PlayMode.DestroyNow(obj);
		/// <summary>
		/// A child object or one of its components marks its whole hierarchy's root here; Unity
		/// instead warns that this works only for root GameObjects and does not keep the object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in PlayMode.FindObjects(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var l = new List<T>();
			foreach (var o in PlayMode.FindObjects(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
		public static Object[] FindObjectsOfType(Type type) { var l = new List<Object>(PlayMode.FindObjects(type)); var a = (Object[])Array.CreateInstance(type, l.Count); l.CopyTo(a); return a; }

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
		public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);

		// Cloning: the GameObject tree is rebuilt; components are new instances whose fields are copied from the original
		// (all fields of engine types; serialized fields of project types, as Unity does), references into the tree remapped.
		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// A non-scene object such as a ScriptableObject is copied member by member, so its
				// arrays, lists and other reference fields stay shared with the original; Unity
				// copies the serialized data instead.
				var copy = (Object)original.MemberwiseClone();
				copy.m_instanceId = Interlocked.Increment(ref s_nextId);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so) PlayMode.RegisterScriptable(so);
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CreateTree(srcGo, map, pairs);
			root.name = srcGo.name + "(Clone)";
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			Transform t = root.transform, st = srcGo.transform;
			if (parent != null)
			{
				if (worldStays && !pos.HasValue) { t.SetParentRaw(parent); t.position = st.position; t.rotation = st.rotation; }
				else t.SetParentRaw(parent);
			}
			if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
			PlayMode.ActivateTree(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CreateTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, src.transform.GetType(), true);
			go.m_activeSelf = src.m_activeSelf;
			go.m_tag = src.m_tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			pairs.Add(new KeyValuePair<Component, Component>(st, t));
			t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
			foreach (var c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = go;
				if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
				go.m_components.Add(nc);
				if (nc is MonoBehaviour mb) PlayMode.Register(mb);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (var ch in st.m_children)
			{
				var cg = CreateTree(ch.gameObject, map, pairs);
				cg.transform.m_parent = t;
				t.m_children.Add(cg.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] CopyableFields(Type type)
		{
			lock (s_fields)
			{
				if (s_fields.TryGetValue(type, out var r)) return r;
				var l = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					bool engine = t.Assembly == typeof(Object).Assembly;
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly && !engine) continue;
						if (engine || IsSerialized(f)) l.Add(f);
					}
				}
				return s_fields[type] = l.ToArray();
			}
		}
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in CopyableFields(src.GetType()))
			{
				bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly;
				f.SetValue(dst, CopyValue(f.GetValue(src), map, engine, 0));
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool engine, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || v is string || depth > 8) return v;
			if (v is Array arr)
			{
				var na = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, engine, depth + 1), i);
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (IList)v;
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var e in src) nl.Add(CopyValue(e, map, engine, depth + 1));
				return nl;
			}
			// A UnityEvent field gets a fresh, empty event here, so persistent listeners set on
			// the original are dropped; Unity copies them into the clone.
			if (IsUnityEvent(type)) return Activator.CreateInstance(type, true);
			if (type.IsValueType || engine || !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly)
				return v;
			object copy;
			try { copy = Activator.CreateInstance(type, true); } catch { return v; }
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map, false, depth + 1));
			return copy;
		}
		static bool IsUnityEvent(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.Name == "UnityEventBase") return true;
			return false;
		}
	}
}
