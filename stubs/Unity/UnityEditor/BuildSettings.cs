// Part of the Unity engine stand-in (editor side).
using UnityEngine;

namespace UnityEditor
{
	public static class EditorUserBuildSettings
	{
		public static BuildTarget activeBuildTarget { get; set; } = BuildTarget.StandaloneWindows64;
	}

	public static class PlayerSettings
	{
		public static ColorSpace colorSpace { get; set; }
	}
}
