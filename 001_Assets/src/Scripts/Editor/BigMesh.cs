using System.Collections.Generic;
using System.Linq;
using nobnak.Geometry;
using UnityEngine;

namespace ValviVik.Utilities.BigMesh
{
	// A mesh without the 65K vertex limit while it is built: sub-meshes of other meshes are added (in world space) under a
	// material index; Simplify reduces each material's triangles in proportion; ToMesh gives one sub-mesh per material.
	public class BigMesh
	{
		readonly List<Vector3> vertices = new List<Vector3>();
		readonly List<Vector3> normals = new List<Vector3>();
		readonly List<Vector2> uv = new List<Vector2>();
		readonly List<Vector2> uv2 = new List<Vector2>();
		readonly List<List<int>> groups = new List<List<int>>();

		public int GetVertexCount { get { return vertices.Count; } }

		public int GetTriangleCount { get { return groups.Sum(g => g.Count) / 3; } }

		List<int> Group(int materialIndex)
		{
			while (groups.Count <= materialIndex) groups.Add(new List<int>());
			return groups[materialIndex];
		}

		public void CombineWithExplicit(Mesh mesh, int subMesh, int materialIndex, Matrix4x4 matrix)
		{
			Vector3[] v = mesh.vertices, n = mesh.normals;
			Vector2[] t = mesh.uv, t2 = mesh.uv2;
			var map = new Dictionary<int, int>();
			List<int> group = Group(materialIndex);
			foreach (int i in mesh.GetTriangles(subMesh))
			{
				if (!map.TryGetValue(i, out int j))
				{
					map[i] = j = vertices.Count;
					vertices.Add(matrix.MultiplyPoint3x4(v[i]));
					normals.Add(i < n.Length ? matrix.MultiplyVector(n[i]).normalized : Vector3.zero);
					uv.Add(i < t.Length ? t[i] : Vector2.zero);
					uv2.Add(i < t2.Length ? t2[i] : Vector2.zero);
				}
				group.Add(j);
			}
		}

		public BigMesh Simplify(int targetTriangles)
		{
			var result = new BigMesh();
			int total = GetTriangleCount;
			for (int g = 0; g < groups.Count; g++)
			{
				Mesh part = Part(g);
				int target = total <= targetTriangles ? groups[g].Count / 3 : (int)((long)targetTriangles * groups[g].Count / 3 / total);
				var s = new Simplification(part.vertices, part.triangles, part.uv, part.uv2, part.normals);
				while (s.faceDb.FaceCount > target)
				{
					EdgeCost edge = s.costs.RemoveFront();
					if (edge == null) break;
					s.CollapseEdge(edge);
				}
				s.ToMesh(out Vector3[] sv, out int[] st, out Vector2[] suv, out Vector2[] suv2, out Vector3[] sn);
				var simple = new Mesh();
				simple.vertices = sv;
				simple.normals = sn;
				simple.uv = suv;
				simple.uv2 = suv2;
				simple.triangles = st;
				result.CombineWithExplicit(simple, 0, g, Matrix4x4.identity);
			}
			return result;
		}

		Mesh Part(int g)
		{
			var map = new Dictionary<int, int>();
			var tris = new List<int>();
			foreach (int i in groups[g])
			{
				if (!map.ContainsKey(i)) map[i] = map.Count;
				tris.Add(map[i]);
			}
			int[] order = map.OrderBy(kv => kv.Value).Select(kv => kv.Key).ToArray();
			var mesh = new Mesh();
			mesh.vertices = order.Select(i => vertices[i]).ToArray();
			mesh.normals = order.Select(i => normals[i]).ToArray();
			mesh.uv = order.Select(i => uv[i]).ToArray();
			mesh.uv2 = order.Select(i => uv2[i]).ToArray();
			mesh.triangles = tris.ToArray();
			return mesh;
		}

		public Mesh ToMesh()
		{
			var mesh = new Mesh();
			mesh.vertices = vertices.ToArray();
			mesh.normals = normals.ToArray();
			mesh.uv = uv.ToArray();
			mesh.uv2 = uv2.ToArray();
			mesh.subMeshCount = groups.Count;
			for (int g = 0; g < groups.Count; g++) mesh.SetTriangles(groups[g], g);
			mesh.RecalculateBounds();
			return mesh;
		}
	}
}
