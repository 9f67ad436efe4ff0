// Part of the Unity engine stand-in (editor side).
namespace UnityEditor
{
	public static class StaticOcclusionCulling
	{
		// The size of the baked occlusion data: the stand-in bakes none, so it stays 0 unless a host sets it.
		public static int umbraDataSize { get; set; }
	}
}
