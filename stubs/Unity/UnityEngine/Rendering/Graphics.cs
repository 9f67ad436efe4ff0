// Part of the Unity engine stand-in: drawing calls; Blit/CopyTexture copy pixels between held textures, the rest has no effect.
namespace UnityEngine {
	public sealed class Graphics {
		static void Copy(Texture source, Texture dest) {
			var rt = dest as RenderTexture;
			if (rt != null && source != null) rt.CopyFrom(source);
			var t = dest as Texture2D;
			if (t != null && source is RenderTexture) { var prev = RenderTexture.active; RenderTexture.active = (RenderTexture)source; t.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0); RenderTexture.active = prev; }
		}
		public static void Blit(Texture source, RenderTexture dest) { Copy(source, dest); }
		/// <summary>
		/// The material and pass are ignored and pixels are copied straight, unlike Unity, which
		/// draws the source through the material's shader.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { Copy(source, dest); }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { Copy(source, dest); }
		public static void CopyTexture(Texture src, Texture dst) { Copy(src, dst); }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}

	public sealed class GL {
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	public class Gizmos {
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
		public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
		public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation) { }
	}
}
