using UnityEngine;

namespace App
{
	public static partial class MeshSetProcessor
	{
		// Layered meshes in one space, innermost first: each loses the triangles whose corners all lie under a later
		// mesh (the ray out along the corner's normal meets one of its triangles). The array gets the new meshes.
		public static void RemoveHiddenFaces(Mesh[] meshes)
		{
			for (int i = 0; i < meshes.Length - 1; i++)
			{
				Vector3[] vertices = meshes[i].vertices;
				Vector3[] normals = meshes[i].normals;
				bool[] keep = new bool[vertices.Length];
				for (int v = 0; v < vertices.Length; v++)
				{
					keep[v] = true;
					for (int j = i + 1; j < meshes.Length && keep[v]; j++)
						keep[v] = !RayHits(vertices[v], normals[v], meshes[j]);
				}
				meshes[i] = ExcludeVertices(meshes[i], keep, true, null, null);
			}
		}

		// Möller–Trumbore: does the ray from origin along direction meet a triangle of the mesh in front of it?
		private static bool RayHits(Vector3 origin, Vector3 direction, Mesh mesh)
		{
			Vector3[] p = mesh.vertices;
			int[] tris = mesh.triangles;
			for (int t = 0; t + 2 < tris.Length; t += 3)
			{
				Vector3 e1 = p[tris[t + 1]] - p[tris[t]], e2 = p[tris[t + 2]] - p[tris[t]];
				Vector3 h = Vector3.Cross(direction, e2);
				float a = Vector3.Dot(e1, h);
				if (Mathf.Abs(a) < 1e-8f)
					continue;
				Vector3 s = origin - p[tris[t]];
				float u = Vector3.Dot(s, h) / a;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(direction, q) / a;
				if (u >= 0f && w >= 0f && u + w <= 1f && Vector3.Dot(e2, q) / a > 0f)
					return true;
			}
			return false;
		}
	}
}
