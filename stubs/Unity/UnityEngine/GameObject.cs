// Part of the Unity engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		internal string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform), true) { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, Type transformType, bool internalCtor)
		{
			this.name = name;
			m_transform = (Transform)Activator.CreateInstance(transformType, true);
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			PlayMode.Register(this);
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer { get; set; }
		public SceneManagement.Scene scene => new SceneManagement.Scene { handle = SceneManagement.SceneManager.SceneOf(this) };
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is taken here, and null is stored as "Untagged". Unity raises an error for a
		/// tag that is not defined in the Tag Manager, both here and in CompareTag and the tag
		/// searches. This stub instead finds no match.
		/// </summary>
		public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
		public bool CompareTag(string t) => m_tag == t;
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			var before = PlayMode.SnapshotActive(this);
			m_activeSelf = value;
			PlayMode.ApplyActiveChanges(before);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (m_destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (m_transform.GetType() == type) return null;
				var nt = (Transform)Activator.CreateInstance(type, true);
				nt.m_gameObject = this;
				m_transform.MoveInto(nt);
				m_components[m_components.IndexOf(m_transform)] = nt;
				m_transform.m_destroyed = true;
				m_transform = nt;
				return nt;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour mb) PlayMode.Register(mb);
			if (activeInHierarchy) PlayMode.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_components) if (!c.m_destroyed && c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in m_components) if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (var c in m_components) if (!c.m_destroyed && c is T t) results.Add(t);
		}
		public Component[] GetComponents(Type type)
		{
			var l = new List<Component>();
			foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(this, includeInactive, l, true);
			return l.Count > 0 ? l[0] : default(T);
		}
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var a = GetComponentsInChildren(type, includeInactive);
			return a.Length > 0 ? a[0] : null;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(this, includeInactive, l, false);
			return l.ToArray();
		}
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			Collect(this, includeInactive, results, false);
		}
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var l = new List<Component>();
			Collect(this, includeInactive, l, false);
			return l.FindAll(type.IsInstanceOfType).ToArray();
		}
		static bool Collect<T>(GameObject go, bool includeInactive, List<T> into, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (var c in go.m_components)
				if (!c.m_destroyed && c is T t) { into.Add(t); if (firstOnly) return true; }
			foreach (var ch in go.m_transform.m_children.ToArray())
				if (Collect(ch.gameObject, includeInactive, into, firstOnly) && firstOnly) return true;
			return false;
		}

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (var t = m_transform; t != null; t = t.m_parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object o && o == null)) return c;
			}
			return default(T);
		}
		public Component GetComponentInParent(Type type)
		{
			for (var t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var l = new List<T>();
			for (var t = m_transform; t != null; t = t.m_parent)
				if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.GetComponents<T>());
			return l.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var c in m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_destroyed) any |= Messages.Send(mb, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// The options argument is ignored, and every object up the chain gets the message without
		/// requiring a receiver. So no error is logged when nothing answers, unlike Unity with
		/// RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (var t = m_transform; t != null; t = t.m_parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		/// <summary>
		/// Options are ignored here as well. A message that nothing receives logs no error here,
		/// though Unity logs one under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			foreach (var mb in GetComponentsInChildren<MonoBehaviour>()) Messages.Send(mb, methodName, parameter);
		}

		public static GameObject Find(string name) => PlayMode.FindGameObject(name);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag)
		{
			var a = FindGameObjectsWithTag(tag);
			return a.Length > 0 ? a[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var go in PlayMode.AllGameObjects()) if (go.activeInHierarchy && go.m_tag == tag) l.Add(go);
			return l.ToArray();
		}
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			foreach (var n in new[] { "UnityEngine.MeshFilter", "UnityEngine.MeshRenderer", type == PrimitiveType.Sphere ? "UnityEngine.SphereCollider" : type == PrimitiveType.Capsule ? "UnityEngine.CapsuleCollider" : type == PrimitiveType.Cylinder || type == PrimitiveType.Plane ? "UnityEngine.MeshCollider" : "UnityEngine.BoxCollider" })
			{
				var t = typeof(GameObject).Assembly.GetType(n);
				if (t != null) go.AddComponent(t);
			}
			// Only the cube gets a mesh here, and the mesh and collider components are added only
			// if those types exist in this assembly. In Unity every primitive gets its built-in
			// mesh and a collider that fits it.
			if (type == PrimitiveType.Cube) // a unit cube about the origin
			{
				var v = new Vector3[8];
				for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
				go.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "Cube", vertices = v,
					triangles = new[] { 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5 } };
			}
			return go;
		}
	}
}
