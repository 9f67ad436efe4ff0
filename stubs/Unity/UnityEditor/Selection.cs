// Part of the Unity engine stand-in (editor side).
using System.Linq;
using UnityEngine;

namespace UnityEditor
{
	public sealed class Selection
	{
		static Object[] selected = new Object[0];

		public static Object[] objects
		{
			get { return selected.Where(o => o != null).ToArray(); }
			set { selected = value ?? new Object[0]; }
		}

		public static Object activeObject
		{
			get { return objects.FirstOrDefault(); }
			set { selected = value == null ? new Object[0] : new[] { value }; }
		}

		public static GameObject activeGameObject
		{
			get { var o = activeObject; return o as GameObject ?? (o as Component)?.gameObject; }
			set { activeObject = value; }
		}

		public static GameObject[] gameObjects
		{
			get { return objects.Select(o => o as GameObject ?? (o as Component)?.gameObject).Where(g => g != null).Distinct().ToArray(); }
		}
	}
}
