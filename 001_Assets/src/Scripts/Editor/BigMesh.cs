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
namespace ValviVik.Utilities.BigMesh {
	// A mesh builder without the 65K vertex limit: sub-meshes are gathered per material index.
	public class BigMesh {
		readonly List<Vector3> _vertices = new List<Vector3> ();
		readonly List<Vector3> _normals = new List<Vector3> ();
		readonly List<Vector2> _uv = new List<Vector2> ();
		readonly List<Vector2> _uv2 = new List<Vector2> ();
		readonly List<List<int>> _subMeshes = new List<List<int>> ();

		public int GetVertexCount { get { return _vertices.Count; } }

		public int GetTriangleCount { get { return _subMeshes.Sum (s => s.Count) / 3; } }

		public void CombineWithExplicit (Mesh mesh, int subMesh, int materialIndex, Matrix4x4 transform) {
			Append (materialIndex, mesh.GetTriangles (subMesh), mesh.vertices, mesh.normals, mesh.uv, mesh.uv2, transform);
		}

		public BigMesh Simplify (int targetTriangles) {
			int total = GetTriangleCount;
			var result = new BigMesh ();
			var vertices = _vertices.ToArray ();
			var normals = _normals.ToArray ();
			var uv = _uv.ToArray ();
			var uv2 = _uv2.ToArray ();
			for (var s = 0; s < _subMeshes.Count; s++) {
				// each sub-mesh keeps its share of the target
				var remap = new Dictionary<int, int> ();
				var triangles = _subMeshes[s].Select (i => remap.TryGetValue (i, out int m) ? m : remap[i] = remap.Count).ToArray ();
				var used = remap.OrderBy (p => p.Value).Select (p => p.Key).ToArray ();
				var simplification = new Simplification (used.Select (i => vertices[i]).ToArray (), triangles, used.Select (i => uv[i]).ToArray (), used.Select (i => uv2[i]).ToArray (), used.Select (i => normals[i]).ToArray ());
				long target = total <= targetTriangles ? triangles.Length / 3 : (long)targetTriangles * (triangles.Length / 3) / total;
				while (target < simplification.faceDb.FaceCount && simplification.costs.Count > 0) {
					simplification.CollapseEdge (simplification.costs.RemoveFront ());
				}
				simplification.ToMesh (out Vector3[] v, out int[] t, out Vector2[] u, out Vector2[] u2, out Vector3[] n);
				result.Append (s, t, v, n, u, u2, Matrix4x4.identity);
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
		public Mesh ToMesh () {
			var mesh = new Mesh ();
			mesh.vertices = _vertices.ToArray ();
			mesh.normals = _normals.ToArray ();
			mesh.uv = _uv.ToArray ();
			mesh.uv2 = _uv2.ToArray ();
			mesh.subMeshCount = _subMeshes.Count;
			for (var s = 0; s < _subMeshes.Count; s++) {
				mesh.SetTriangles (_subMeshes[s].ToArray (), s);
			}
			mesh.RecalculateBounds ();
			return mesh;
		}

		void Append (int materialIndex, int[] triangles, Vector3[] vertices, Vector3[] normals, Vector2[] uv, Vector2[] uv2, Matrix4x4 transform) {
			while (_subMeshes.Count <= materialIndex) {
				_subMeshes.Add (new List<int> ());
			}
			var added = new Dictionary<int, int> ();
			foreach (var index in triangles) {
				if (!added.TryGetValue (index, out int mapped)) {
					mapped = _vertices.Count;
					added[index] = mapped;
					_vertices.Add (transform.MultiplyPoint3x4 (vertices[index]));
					_normals.Add (index < normals.Length ? transform.MultiplyVector (normals[index]).normalized : Vector3.up);
					_uv.Add (index < uv.Length ? uv[index] : Vector2.zero);
					_uv2.Add (index < uv2.Length ? uv2[index] : Vector2.zero);
				}
				_subMeshes[materialIndex].Add (mapped);
			}
		}
	}
}
