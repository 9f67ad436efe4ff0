using UnityEngine;

namespace App
{
	internal static partial class MeshLookupBuilder
	{
		// For each point, the closest triangle of (vertices, indices) within maxDistance: Triangle is the triangle's first
		// position in indices (-1 when none is that close), Barycentric the weights of its corners at the closest point.
		internal static MeshLookupResult[] FindCorrespondences(Vector3[] points, float maxDistance, Vector3[] vertices, int[] indices)
		{
			var results = new MeshLookupResult[points.Length];
			float maxSqr = maxDistance * maxDistance;
			for (int p = 0; p < points.Length; p++)
			{
				results[p].Triangle = -1;
				float best = maxSqr;
				for (int t = 0; t + 2 < indices.Length; t += 3)
				{
					Vector3 a = vertices[indices[t]], b = vertices[indices[t + 1]], c = vertices[indices[t + 2]];
					Vector3 bary = ClosestBarycentric(points[p], a, b, c);
					Vector3 closest = a * bary.x + b * bary.y + c * bary.z;
					float d = (points[p] - closest).sqrMagnitude;
					if (d <= best)
					{
						best = d;
						results[p].Triangle = t;
						results[p].Barycentric = bary;
						results[p].ClosestPoint = closest;
					}
				}
			}
			return results;
		}

		// Barycentric weights of the point of triangle abc closest to p (Ericson, Real-Time Collision Detection 5.1.5).
		static Vector3 ClosestBarycentric(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0f && d2 <= 0f) return new Vector3(1, 0, 0);
			Vector3 bp = p - b;
			float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0f && d4 <= d3) return new Vector3(0, 1, 0);
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0f && d1 >= 0f && d3 <= 0f) { float v = d1 / (d1 - d3); return new Vector3(1 - v, v, 0); }
			Vector3 cp = p - c;
			float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0f && d5 <= d6) return new Vector3(0, 0, 1);
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0f && d2 >= 0f && d6 <= 0f) { float w = d2 / (d2 - d6); return new Vector3(1 - w, 0, w); }
			float va = d3 * d6 - d5 * d4;
			if (va <= 0f && (d4 - d3) >= 0f && (d5 - d6) >= 0f) { float w = (d4 - d3) / ((d4 - d3) + (d5 - d6)); return new Vector3(0, 1 - w, w); }
			float denom = 1f / (va + vb + vc);
			float vv = vb * denom, ww = vc * denom;
			return new Vector3(1 - vv - ww, vv, ww);
		}
	}
}
