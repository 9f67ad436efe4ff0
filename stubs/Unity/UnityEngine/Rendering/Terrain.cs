// Part of the Unity engine stand-in: terrain with a held heightmap (flat unless set).
namespace UnityEngine {
	public sealed class TerrainData : Object {
		float[,] heights = new float[33, 33];
		public Vector3 size = new Vector3(1000, 600, 1000);
		public int heightmapWidth { get { return heights.GetLength(1); } }
		public int heightmapHeight { get { return heights.GetLength(0); } }
		public float[,] GetHeights(int xBase, int yBase, int width, int height) {
			var r = new float[height, width];
			for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) r[y, x] = heights[yBase + y, xBase + x];
			return r;
		}
		/// <summary>
		/// Values that land past the last row or column are dropped here, unlike Unity's
		/// SetHeights, which throws when the array runs past the heightmap.
		/// </summary>
		public void SetHeights(int xBase, int yBase, float[,] values) {
			for (int y = 0; y < values.GetLength(0); y++) for (int x = 0; x < values.GetLength(1); x++)
				if (yBase + y < heightmapHeight && xBase + x < heightmapWidth) heights[yBase + y, xBase + x] = values[y, x];
		}
		float H(int x, int y) { return heights[Mathf.Clamp(y, 0, heightmapHeight - 1), Mathf.Clamp(x, 0, heightmapWidth - 1)]; }
		public float GetInterpolatedHeight(float x, float y) {
			float fx = Mathf.Clamp01(x) * (heightmapWidth - 1), fy = Mathf.Clamp01(y) * (heightmapHeight - 1);
			int x0 = (int)fx, y0 = (int)fy; float tx = fx - x0, ty = fy - y0;
			return Mathf.Lerp(Mathf.Lerp(H(x0, y0), H(x0 + 1, y0), tx), Mathf.Lerp(H(x0, y0 + 1), H(x0 + 1, y0 + 1), tx), ty) * size.y;
		}
		public Vector3 GetInterpolatedNormal(float x, float y) {
			float dx = 1f / (heightmapWidth - 1), dy = 1f / (heightmapHeight - 1);
			float hx = GetInterpolatedHeight(x + dx, y) - GetInterpolatedHeight(x - dx, y);
			float hy = GetInterpolatedHeight(x, y + dy) - GetInterpolatedHeight(x, y - dy);
			return new Vector3(-hx / (2 * dx * size.x), 1f, -hy / (2 * dy * size.z)).normalized;
		}
		public float GetSteepness(float x, float y) { return Vector3.Angle(GetInterpolatedNormal(x, y), Vector3.up); }
	}

	public sealed class Terrain : Behaviour {
		public TerrainData terrainData;
		public static Terrain activeTerrain { get { return Object.FindObjectOfType<Terrain>(); } }
		public Vector3 GetPosition() { return transform.position; }
	}
}

namespace UnityEngine {
	public sealed class Tree : Component { }
}
