// Part of the Unity engine stand-in: lights hold their settings; nothing is lit.
namespace UnityEngine {
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
	public enum LightmapBakeType { Realtime = 4, Baked = 2, Mixed = 1 }

	public sealed class Light : Behaviour {
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f, bounceIntensity = 1f;
		public LightShadows shadows;
		public Texture cookie;
		public LightRenderMode renderMode;
		public int cullingMask = -1;
		public LightmapBakeType lightmapBakeType = LightmapBakeType.Realtime;
	}

	public sealed class LensFlare : Behaviour {
		public float brightness = 1f;
		public Color color = Color.white;
	}
}
