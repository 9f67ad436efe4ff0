// Part of the Unity engine stand-in: scene lighting and fog settings, held.
using UnityEngine.Rendering;

namespace UnityEngine {
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public sealed class RenderSettings : Object {
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static AmbientMode ambientMode = AmbientMode.Skybox;
		public static Color ambientSkyColor = new Color(0.212f, 0.227f, 0.259f), ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f), ambientGroundColor = new Color(0.047f, 0.043f, 0.035f);
		public static float ambientIntensity = 1f, reflectionIntensity = 1f;
		public static int reflectionBounces = 1;
		public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
		public static Material skybox;
		public static Light sun;
	}
}
