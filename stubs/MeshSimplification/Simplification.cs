using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace nobnak.Geometry
{
	// Garland-Heckbert quadric error simplification: each collapse merges the cheapest edge's second vertex into the first,
	// placed at whichever of the two ends or their midpoint has the least error; uv, uv2 and normals follow the placement.
	public class Simplification
	{
		public readonly FaceDatabase faceDb = new FaceDatabase();
		public readonly EdgeCostQueue costs = new EdgeCostQueue();

		readonly List<Vector3> pos;
		readonly List<Vector2> uv, uv2;
		readonly List<Vector3> normals;
		readonly double[][] quadric;
		readonly int[] version;
		readonly bool[] removed;

		public Simplification(Vector3[] vertices, int[] triangles, Vector2[] uv, Vector2[] uv2, Vector3[] normals)
		{
			int n = vertices.Length;
			pos = vertices.ToList();
			this.uv = Fill(uv, n);
			this.uv2 = Fill(uv2, n);
			this.normals = normals != null && normals.Length == n ? normals.ToList() : Enumerable.Repeat(Vector3.zero, n).ToList();
			quadric = new double[n][];
			for (int i = 0; i < n; i++) quadric[i] = new double[10];
			version = new int[n];
			removed = new bool[n];
			for (int t = 0; t + 2 < triangles.Length; t += 3)
			{
				int[] f = { triangles[t], triangles[t + 1], triangles[t + 2] };
				faceDb.Add(f);
				double[] q = PlaneQuadric(pos[f[0]], pos[f[1]], pos[f[2]]);
				foreach (int v in f) Add(quadric[v], q);
			}
			for (int v = 0; v < n; v++)
				foreach (int w in faceDb.Neighbours(v))
					if (v < w) costs.Add(Cost(v, w));
		}

		static List<Vector2> Fill(Vector2[] a, int n) { return a != null && a.Length == n ? a.ToList() : Enumerable.Repeat(Vector2.zero, n).ToList(); }

		static double[] PlaneQuadric(Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 nrm = Vector3.Cross(b - a, c - a);
			if (nrm.sqrMagnitude < 1e-20f) return new double[10];
			nrm.Normalize();
			double x = nrm.x, y = nrm.y, z = nrm.z, d = -Vector3.Dot(nrm, a);
			return new[] { x * x, x * y, x * z, x * d, y * y, y * z, y * d, z * z, z * d, d * d };
		}

		static void Add(double[] to, double[] q) { for (int i = 0; i < 10; i++) to[i] += q[i]; }

		static double Error(double[] q, Vector3 p)
		{
			double x = p.x, y = p.y, z = p.z;
			return q[0] * x * x + 2 * q[1] * x * y + 2 * q[2] * x * z + 2 * q[3] * x + q[4] * y * y + 2 * q[5] * y * z + 2 * q[6] * y + q[7] * z * z + 2 * q[8] * z + q[9];
		}

		EdgeCost Cost(int a, int b)
		{
			double[] q = new double[10];
			Add(q, quadric[a]);
			Add(q, quadric[b]);
			float best = 0f;
			double bestError = double.MaxValue;
			foreach (float t in new[] { 0f, 1f, 0.5f })
			{
				double e = Error(q, Vector3.Lerp(pos[a], pos[b], t));
				if (e < bestError - 1e-12) { bestError = e; best = t; }
			}
			return new EdgeCost(a, b, bestError, best, version[a], version[b]);
		}

		// Merges the edge's second vertex into its first; a cost made stale by an earlier collapse is skipped.
		public void CollapseEdge(EdgeCost edge)
		{
			if (edge == null || removed[edge.v0] || removed[edge.v1] || version[edge.v0] != edge.version0 || version[edge.v1] != edge.version1) return;
			int keep = edge.v0, gone = edge.v1;
			float t = edge.t;
			pos[keep] = Vector3.Lerp(pos[keep], pos[gone], t);
			uv[keep] = Vector2.Lerp(uv[keep], uv[gone], t);
			uv2[keep] = Vector2.Lerp(uv2[keep], uv2[gone], t);
			normals[keep] = Vector3.Lerp(normals[keep], normals[gone], t).normalized;
			Add(quadric[keep], quadric[gone]);
			faceDb.Merge(gone, keep);
			removed[gone] = true;
			version[keep]++;
			version[gone]++;
			foreach (int w in faceDb.Neighbours(keep))
			{
				version[w]++;
				foreach (int u in faceDb.Neighbours(w))
					if (u != keep) costs.Add(Cost(w, u));
				costs.Add(Cost(keep, w));
			}
		}

		public void ToMesh(out Vector3[] vertices, out int[] triangles, out Vector2[] uv, out Vector2[] uv2, out Vector3[] normals)
		{
			var map = new Dictionary<int, int>();
			var tris = new List<int>();
			foreach (int[] f in faceDb.Faces)
				foreach (int v in f)
				{
					if (!map.ContainsKey(v)) map[v] = map.Count;
					tris.Add(map[v]);
				}
			var order = map.OrderBy(kv => kv.Value).Select(kv => kv.Key).ToArray();
			vertices = order.Select(v => pos[v]).ToArray();
			uv = order.Select(v => this.uv[v]).ToArray();
			uv2 = order.Select(v => this.uv2[v]).ToArray();
			normals = order.Select(v => this.normals[v]).ToArray();
			triangles = tris.ToArray();
		}
	}

	public class FaceDatabase
	{
		readonly List<int[]> faces = new List<int[]>();
		readonly Dictionary<int, HashSet<int>> byVertex = new Dictionary<int, HashSet<int>>();

		public int FaceCount { get; private set; }

		internal IEnumerable<int[]> Faces { get { return faces.Where(f => f != null); } }

		internal void Add(int[] face)
		{
			int id = faces.Count;
			faces.Add(face);
			FaceCount++;
			foreach (int v in face) Of(v).Add(id);
		}

		HashSet<int> Of(int v)
		{
			if (!byVertex.TryGetValue(v, out var set)) byVertex[v] = set = new HashSet<int>();
			return set;
		}

		internal IEnumerable<int> Neighbours(int v)
		{
			return Of(v).SelectMany(id => faces[id]).Where(w => w != v).Distinct().ToList();
		}

		// Points the faces of 'from' at 'to'; faces that become degenerate are removed.
		internal void Merge(int from, int to)
		{
			foreach (int id in Of(from).ToList())
			{
				int[] f = faces[id];
				for (int i = 0; i < 3; i++) if (f[i] == from) f[i] = to;
				if (f[0] == f[1] || f[1] == f[2] || f[0] == f[2])
				{
					foreach (int v in f) Of(v).Remove(id);
					faces[id] = null;
					FaceCount--;
				}
				else Of(to).Add(id);
			}
			byVertex.Remove(from);
		}
	}

	public class EdgeCost : IComparable<EdgeCost>
	{
		static long counter;
		public readonly int v0, v1;
		public readonly double cost;
		internal readonly float t;
		internal readonly int version0, version1;
		readonly long id = counter++;

		internal EdgeCost(int v0, int v1, double cost, float t, int version0, int version1)
		{
			this.v0 = v0; this.v1 = v1; this.cost = cost; this.t = t; this.version0 = version0; this.version1 = version1;
		}

		public int CompareTo(EdgeCost other)
		{
			int c = cost.CompareTo(other.cost);
			return c != 0 ? c : id.CompareTo(other.id);
		}
	}

	public class EdgeCostQueue
	{
		readonly SortedSet<EdgeCost> set = new SortedSet<EdgeCost>();

		internal void Add(EdgeCost e) { set.Add(e); }

		// The cheapest edge, or null when none is left.
		public EdgeCost RemoveFront()
		{
			if (set.Count == 0) return null;
			EdgeCost e = set.Min;
			set.Remove(e);
			return e;
		}
	}
}
