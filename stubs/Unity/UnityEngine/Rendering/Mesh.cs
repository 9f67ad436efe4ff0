// Part of the Unity engine stand-in: meshes hold real vertex and index data; bounds and normals are computed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct BoneWeight {
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public struct CombineInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public sealed class Mesh : Object {
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector4[] tans = new Vector4[0];
		Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
		Color32[] cols = new Color32[0];
		BoneWeight[] weights = new BoneWeight[0];
		Matrix4x4[] binds = new Matrix4x4[0];
		List<int[]> subs = new List<int[]> { new int[0] };
		internal List<string> blendShapeNames = new List<string>();
		public Bounds bounds { get; set; }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector4[] tangents { get { return Copy(tans); } set { tans = Copy(value); } }
		public Vector2[] uv { get { return Copy(uv0); } set { uv0 = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(uv1); } set { uv1 = Copy(value); } }
		public Color32[] colors32 { get { return Copy(cols); } set { cols = Copy(value); } }
		public Color[] colors { get { return cols.Select(c => (Color)c).ToArray(); } set { cols = value == null ? new Color32[0] : value.Select(c => (Color32)c).ToArray(); } }
		public BoneWeight[] boneWeights { get { return Copy(weights); } set { weights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(binds); } set { binds = Copy(value); } }
		public int vertexCount { get { return verts.Length; } }
		public int subMeshCount {
			get { return subs.Count; }
			set { while (subs.Count < value) subs.Add(new int[0]); if (value >= 0 && subs.Count > value) subs.RemoveRange(value, subs.Count - value); }
		}
		public int[] triangles {
			get { return subs.SelectMany(s => s).ToArray(); }
			set { subs = new List<int[]> { Copy(value) }; }
		}
		public int blendShapeCount { get { return blendShapeNames.Count; } }
		public string GetBlendShapeName(int shapeIndex) {
			if (shapeIndex < 0 || shapeIndex >= blendShapeNames.Count) throw new ArgumentOutOfRangeException("shapeIndex");
			return blendShapeNames[shapeIndex];
		}
		public int GetBlendShapeIndex(string blendShapeName) { return blendShapeNames.IndexOf(blendShapeName); }
		/// <summary>
		/// Only the shape name is kept; frame weight and deltas are dropped, unlike Unity, which
		/// stores each frame.
		/// </summary>
		public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents) { if (!blendShapeNames.Contains(shapeName)) blendShapeNames.Add(shapeName); }

		public int[] GetTriangles(int submesh) { return Copy(subs[submesh]); }
		public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(subs[submesh]); }
		public void SetTriangles(int[] triangles, int submesh) { SetTriangles(triangles, submesh, true); }
		/// <summary>
		/// calculateBounds is ignored and bounds are left as they were, unlike Unity, which
		/// recomputes them from the vertices when it is true.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh, bool calculateBounds) { subMeshCount = Math.Max(subMeshCount, submesh + 1); subs[submesh] = Copy(triangles); }
		public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }
		public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(verts); }
		public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
		public void GetNormals(List<Vector3> normals) { normals.Clear(); normals.AddRange(norms); }
		public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }

		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout) {
			verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0]; uv0 = new Vector2[0]; uv1 = new Vector2[0];
			cols = new Color32[0]; weights = new BoneWeight[0]; subs = new List<int[]> { new int[0] }; bounds = new Bounds();
		}
		public void RecalculateBounds() {
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (var v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
		public void RecalculateNormals() {
			var n = new Vector3[verts.Length];
			foreach (var s in subs)
				for (int i = 0; i + 2 < s.Length; i += 3) {
					Vector3 f = Vector3.Cross(verts[s[i + 1]] - verts[s[i]], verts[s[i + 2]] - verts[s[i]]);
					n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}
		public void RecalculateTangents() {
			// Tangents come from each normal alone, with w fixed at 1, unlike Unity, which derives
			// them from normals and UVs.
			tans = new Vector4[verts.Length];
			for (int i = 0; i < tans.Length; i++) {
				Vector3 nn = i < norms.Length ? norms[i] : Vector3.up;
				Vector3 t = Vector3.Cross(nn, Mathf.Abs(nn.y) < 0.99f ? Vector3.up : Vector3.right).normalized;
				tans[i] = new Vector4(t.x, t.y, t.z, 1f);
			}
		}
		/// <summary>
		/// markNoLongerReadable is ignored, so the data stays readable, unlike Unity, which frees
		/// the CPU copy when it is true.
		/// </summary>
		public void UploadMeshData(bool markNoLongerReadable) { }

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		/// <summary>
		/// Only positions, normals and the first two UV sets are merged, unlike Unity, which also
		/// merges tangents and colors.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) {
			var v = new List<Vector3>(); var nr = new List<Vector3>(); var u = new List<Vector2>(); var u2 = new List<Vector2>();
			var s = new List<int[]>(); var merged = new List<int>();
			foreach (var c in combine) {
				if (c.mesh == null) continue;
				int off = v.Count;
				Matrix4x4 m = useMatrices ? c.transform : Matrix4x4.identity;
				foreach (var p in c.mesh.verts) v.Add(m.MultiplyPoint3x4(p));
				for (int i = 0; i < c.mesh.verts.Length; i++) {
					nr.Add(i < c.mesh.norms.Length ? m.MultiplyVector(c.mesh.norms[i]).normalized : Vector3.zero);
					u.Add(i < c.mesh.uv0.Length ? c.mesh.uv0[i] : Vector2.zero);
					u2.Add(i < c.mesh.uv1.Length ? c.mesh.uv1[i] : Vector2.zero);
				}
				var tri = c.mesh.subs[Mathf.Clamp(c.subMeshIndex, 0, c.mesh.subs.Count - 1)].Select(i => i + off).ToArray();
				if (mergeSubMeshes) merged.AddRange(tri); else s.Add(tri);
			}
			verts = v.ToArray(); norms = nr.ToArray(); uv0 = u.ToArray(); uv1 = u2.ToArray();
			subs = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (s.Count > 0 ? s : new List<int[]> { new int[0] });
			RecalculateBounds();
		}

		internal Mesh Duplicate() {
			var m = new Mesh();
			m.verts = Copy(verts); m.norms = Copy(norms); m.tans = Copy(tans); m.uv0 = Copy(uv0); m.uv1 = Copy(uv1); m.cols = Copy(cols);
			m.weights = Copy(weights); m.binds = Copy(binds); m.subs = subs.Select(Copy).ToList();
			m.blendShapeNames = new List<string>(blendShapeNames); m.bounds = bounds;
			return m;
		}
	}
}
