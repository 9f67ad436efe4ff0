// Part of the Unity engine stand-in (editor side).
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEditor
{
	public sealed class GameObjectUtility
	{
		static readonly ConditionalWeakTable<GameObject, object> flags = new ConditionalWeakTable<GameObject, object>();

		public static StaticEditorFlags GetStaticEditorFlags(GameObject go)
		{
			return flags.TryGetValue(go, out var f) ? (StaticEditorFlags)f : 0;
		}

		public static void SetStaticEditorFlags(GameObject go, StaticEditorFlags f)
		{
			flags.AddOrUpdate(go, f);
			go.isStatic = f != 0;
		}

		public static bool AreStaticEditorFlagsSet(GameObject go, StaticEditorFlags f)
		{
			return (GetStaticEditorFlags(go) & f) == f;
		}
	}
}
