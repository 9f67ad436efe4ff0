// Part of the Unity engine stand-in: quality and colour-space settings, held.
namespace UnityEngine {
	public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

	public sealed class QualitySettings : Object {
		/// <summary>
		/// These level names are fixed; Unity reads them from the project's quality settings.
		/// </summary>
		public static string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static ColorSpace activeColorSpace { get { return desiredColorSpace; } }
		public static ColorSpace desiredColorSpace = ColorSpace.Linear;
		static int level = 2;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}
}
