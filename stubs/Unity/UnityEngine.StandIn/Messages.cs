// Part of the Unity engine stand-in: finds and calls MonoBehaviour messages by reflection (any access level).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Lookup(Type type, string name)
		{
			lock (s_cache)
			{
				if (s_cache.TryGetValue((type, name), out var r)) return r;
				var l = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length <= 1 && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
							l.Add(m);
				return s_cache[(type, name)] = l.ToArray();
			}
		}

		static MethodInfo Find(Type type, string name, int args)
		{
			foreach (var m in Lookup(type, name)) if (m.GetParameters().Length == args) return m;
			return null;
		}

		internal static bool Has(object target, string name) => Find(target.GetType(), name, 0) != null;

		internal static object Run(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
			catch (Exception e) { Debug.LogException(e, target as Object); }
			return null;
		}

		internal static bool Call(object target, string name)
		{
			var m = Find(target.GetType(), name, 0);
			if (m == null) return false;
			var r = Run(target, m, null);
			if (r is IEnumerator e && target is MonoBehaviour mb) PlayMode.StartCoroutine(mb, e, name);
			return true;
		}

		static MethodInfo Pick(Type type, string name, object arg, out object[] args)
		{
			args = null;
			var m1 = Find(type, name, 1);
			var m0 = Find(type, name, 0);
			if (m1 != null && arg != null && m1.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) { args = new[] { arg }; return m1; }
			if (m0 != null) return m0;
			if (m1 == null) return null;
			var pt = m1.GetParameters()[0].ParameterType;
			args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			return m1;
		}

		internal static object InvokeForResult(object target, string name, object arg = null)
		{
			var m = Pick(target.GetType(), name, arg, out var args);
			return m == null ? null : Run(target, m, args);
		}

		internal static bool Send(MonoBehaviour mb, string name, object arg)
		{
			var m = Pick(mb.GetType(), name, arg, out var args);
			if (m == null) return false;
			var r = Run(mb, m, args);
			if (r is IEnumerator e) PlayMode.StartCoroutine(mb, e, name);
			return true;
		}
	}
}
