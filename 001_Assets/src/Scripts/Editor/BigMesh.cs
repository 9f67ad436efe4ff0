/*
 * Gathers triangles from many meshes into shared vertex lists, with one index list per material
 * slot, and can simplify or bake the result. Append copies only the vertices a triangle list uses,
 * moved into the common space, so repeated indices within one call share a vertex while separate
 * calls never do. Simplify rebuilds each slot on its own compact vertex set, collapses edges down
 * to the slot's share of the target, and appends the result to a new BigMesh.
 */
using System.Collections.Generic;
using System.Linq;
using nobnak.Geometry;
using UnityEngine;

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
				// Renumbers the slot's indices from zero in order of first use, e.g. 7,3,7 becomes
				// 0,1,0; used then maps each new number back to its old vertex.
				var triangles = _subMeshes[s].Select (i => remap.TryGetValue (i, out int m) ? m : remap[i] = remap.Count).ToArray ();
				var used = remap.OrderBy (p => p.Value).Select (p => p.Key).ToArray ();
				var simplification = new Simplification (used.Select (i => vertices[i]).ToArray (), triangles, used.Select (i => uv[i]).ToArray (), used.Select (i => uv2[i]).ToArray (), used.Select (i => normals[i]).ToArray ());
				// This is the slot's proportional share: with 1000 triangles in total, a target of
				// 200 and a slot of 300, the share is 200*300/1000 = 60. A slot already at or
				// under the target keeps its own count. The long keeps the product from
				// overflowing.
				long target = total <= targetTriangles ? triangles.Length / 3 : (long)targetTriangles * (triangles.Length / 3) / total;
				// Collapses the edge at the front of the cost queue until the face count reaches
				// the target or no candidates remain.
				while (target < simplification.faceDb.FaceCount && simplification.costs.Count > 0) {
					simplification.CollapseEdge (simplification.costs.RemoveFront ());
				}
				simplification.ToMesh (out Vector3[] v, out int[] t, out Vector2[] u, out Vector2[] u2, out Vector3[] n);
				result.Append (s, t, v, n, u, u2, Matrix4x4.identity);
			}
			return result;
		}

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
			// Adds empty slots up to materialIndex, so unused material indices become empty
			// sub-meshes.
			while (_subMeshes.Count <= materialIndex) {
				_subMeshes.Add (new List<int> ());
			}
			var added = new Dictionary<int, int> ();
			foreach (var index in triangles) {
				if (!added.TryGetValue (index, out int mapped)) {
					mapped = _vertices.Count;
					added[index] = mapped;
					_vertices.Add (transform.MultiplyPoint3x4 (vertices[index]));
					// A missing normal becomes up and a missing UV becomes zero; normals are
					// transformed as directions and renormalised.
					_normals.Add (index < normals.Length ? transform.MultiplyVector (normals[index]).normalized : Vector3.up);
					_uv.Add (index < uv.Length ? uv[index] : Vector2.zero);
					_uv2.Add (index < uv2.Length ? uv2[index] : Vector2.zero);
				}
				_subMeshes[materialIndex].Add (mapped);
			}
		}
	}
}
