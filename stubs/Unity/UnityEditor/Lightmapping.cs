// Part of the Unity engine stand-in (editor side).
namespace UnityEditor
{
	public static class Lightmapping
	{
		public enum GIWorkflowMode { Iterative = 0, OnDemand = 1, Legacy = 2 }
		public static GIWorkflowMode giWorkflowMode { get; set; } = GIWorkflowMode.Iterative;
		public static bool bakedGI { get; set; } = true;
		public static bool realtimeGI { get; set; } = true;
		public static bool BakeAsync() { UnityEngine.Debug.Log("[stand-in] Lightmapping.BakeAsync: no lightmaps are baked."); return true; }
	}

	public static class LightmapEditorSettings
	{
		public enum Lightmapper { Enlighten = 0, ProgressiveCPU = 1, ProgressiveGPU = 2 }
		public static Lightmapper lightmapper { get; set; } = Lightmapper.Enlighten;
		public static float bakeResolution { get; set; } = 40f;
		public static float realtimeResolution { get; set; } = 2f;
		public static bool textureCompression { get; set; } = true;
	}
}
