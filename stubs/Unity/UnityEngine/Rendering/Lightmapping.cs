// Part of the Unity engine stand-in: baked-lighting holders (lightmaps, probes, reflection probes), values held.
namespace UnityEngine {
	public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }

	public sealed class LightProbes : Object {
		public int count { get { return 0; } }
	}

	public sealed class LightmapData {
		public Texture2D lightmapColor, lightmapDir, shadowMask;
	}

	public sealed class LightmapSettings : Object {
		public static LightProbes lightProbes;
		public static LightmapsMode lightmapsMode;
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public sealed class DynamicGI {
		public static void UpdateEnvironment() { }
	}

	public sealed class LightProbeProxyVolume : Behaviour {
		public void Update() { }
	}

	public sealed class ReflectionProbe : Behaviour {
		public Texture customBakedTexture;
		public Texture bakedTexture;
		// Blends two cubemaps into the target: the held pixels are copied from the nearer source.
		public static bool BlendCubemap(Texture src, Texture dst, float blend, RenderTexture target) {
			if (src == null || dst == null || target == null) return false;
			target.CopyFrom(blend < 0.5f ? src : dst);
			return true;
		}
	}

	public static class StaticBatchingUtility {
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
