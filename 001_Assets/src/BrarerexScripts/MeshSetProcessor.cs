using System.Collections.Generic;
using UnityEngine;

namespace App
{
	// Mesh edits on whole sets of vertices.
	public static partial class MeshSetProcessor
	{
		// A copy of the mesh without the triangles of hidden vertices (keep[lookup[i]] false). With fold a triangle goes
		// only when all three corners are hidden, so edges fold under the covering item instead of leaving gaps.
		public static Mesh ExcludeVertices(Mesh mesh, bool[] keep, bool fold, float[] weights, int[] lookup)
		{
			Mesh result = new Mesh();
			result.name = mesh.name;
			result.vertices = mesh.vertices;
			result.normals = mesh.normals;
			result.tangents = mesh.tangents;
			result.uv = mesh.uv;
			result.uv2 = mesh.uv2;
			result.colors = mesh.colors;
			result.boneWeights = mesh.boneWeights;
			result.bindposes = mesh.bindposes;
			result.subMeshCount = mesh.subMeshCount;
			for (int s = 0; s < mesh.subMeshCount; s++)
			{
				int[] tris = mesh.GetTriangles(s);
				List<int> kept = new List<int>(tris.Length);
				for (int t = 0; t + 2 < tris.Length; t += 3)
				{
					int hidden = 0;
					for (int c = 0; c < 3; c++)
					{
						int v = lookup != null && lookup[tris[t + c]] >= 0 ? lookup[tris[t + c]] : tris[t + c];
						if (!keep[v])
							hidden++;
					}
					if (hidden == 0 || (fold && hidden < 3))
						kept.AddRange(new[] { tris[t], tris[t + 1], tris[t + 2] });
				}
				result.SetTriangles(kept.ToArray(), s);
			}
			result.RecalculateBounds();
			return result;
		}
	}
}
