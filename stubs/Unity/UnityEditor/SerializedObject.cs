// Part of the Unity engine stand-in (editor side).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	// Reflection over the target's serialized fields; values are read from and written to the target directly.
	public class SerializedObject
	{
		internal readonly Object[] targets;
		internal readonly Dictionary<string, bool> expanded = new Dictionary<string, bool>();
		internal readonly Dictionary<string, object> held = new Dictionary<string, object>();
		internal bool changed;

		public SerializedObject(Object obj) : this(new[] { obj }) { }
		public SerializedObject(Object[] objs) { targets = objs ?? new Object[0]; }

		public Object targetObject { get { return targets.Length > 0 ? targets[0] : null; } }

		// Engine types keep their internal settings ("m_ScaleInLightmap" ...) out of fields: those are held here.
		public SerializedProperty FindProperty(string propertyPath)
		{
			if (SerializedProperty.Resolve(this, propertyPath, out _, out _)) return new SerializedProperty(this, propertyPath);
			bool engine = targetObject != null && targetObject.GetType().Assembly == typeof(Object).Assembly && propertyPath.StartsWith("m_");
			return engine ? new SerializedProperty(this, propertyPath) { isHeld = true } : null;
		}

		public SerializedProperty GetIterator() { return new SerializedProperty(this, null) { index = -1 }; }
		/// <summary>
		/// Does nothing; Unity refreshes its copy from the targets here, but this stub reads the
		/// targets directly.
		/// </summary>
		public void Update() { }

		/// <summary>
		/// Only reports and clears the changed flag; Unity writes pending values to the targets and
		/// records an undo step, while here values are written through at once.
		/// </summary>
		public bool ApplyModifiedProperties()
		{
			bool c = changed;
			changed = false;
			return c;
		}

		internal struct Node { public string path; public int depth; }

		// The property tree, flattened in pre-order (as Unity's iterator walks it).
		internal List<Node> Flatten()
		{
			var list = new List<Node>();
			if (targetObject != null) AddFields(list, targetObject.GetType(), targetObject, "", 0);
			return list;
		}

		void AddFields(List<Node> list, Type type, object value, string prefix, int depth)
		{
			if (depth > 7) return;
			foreach (var f in SerializedFields(type))
			{
				string path = prefix + f.Name;
				list.Add(new Node { path = path, depth = depth });
				AddChildren(list, f.FieldType, value == null ? null : f.GetValue(value), path, depth + 1);
			}
		}

		void AddChildren(List<Node> list, Type type, object value, string path, int depth)
		{
			if (value is IList l && SerializedProperty.IsList(type))
			{
				var elementType = SerializedProperty.ElementType(type);
				for (int i = 0; i < l.Count; i++)
				{
					string p = path + ".Array.data[" + i + "]";
					list.Add(new Node { path = p, depth = depth });
					AddChildren(list, elementType, l[i], p, depth + 1);
				}
			}
			else if (SerializedProperty.IsGeneric(type) && value != null) AddFields(list, type, value, path + ".", depth);
		}

		static readonly Type[] baseTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(GameObject), typeof(Transform) };

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
			var engine = typeof(Object).Assembly;
			foreach (var t in chain.Where(t => !baseTypes.Contains(t)))
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.Name.Contains('<')) continue;
					bool engineReference = t.Assembly == engine && IsObjectField(f.FieldType);
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || engineReference) yield return f;
				}
		}

		// Engine types keep their references (materials, meshes, clips ...) in private fields; the hierarchy is left out.
		static bool IsObjectField(Type t)
		{
			var e = SerializedProperty.IsList(t) ? SerializedProperty.ElementType(t) : t;
			return typeof(Object).IsAssignableFrom(e) && !typeof(Component).IsAssignableFrom(e) && e != typeof(GameObject);
		}
	}
}
