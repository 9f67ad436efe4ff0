// Stand-in for MIConvexHull: an incremental 3D convex hull over double[3] points; faces are outward-wound triangles.
using System;
using System.Collections.Generic;

namespace MIConvexHull
{
	public class DefaultVertex
	{
		public double[] Position { get; set; }
	}

	public class DefaultConvexFace<TVertex> where TVertex : DefaultVertex
	{
		public TVertex[] Vertices { get; set; }
		public double[] Normal { get; set; }
	}

	public class ConvexHull<TVertex, TFace> where TVertex : DefaultVertex where TFace : DefaultConvexFace<TVertex>, new()
	{
		public IEnumerable<TVertex> Points { get; internal set; }
		public IEnumerable<TFace> Faces { get; internal set; }
	}

	public static class ConvexHull
	{
		const double Eps = 1e-9;

		public static ConvexHull<DefaultVertex, DefaultConvexFace<DefaultVertex>> Create(IList<double[]> data)
		{
			var v = new List<DefaultVertex>();
			foreach (var p in data) v.Add(new DefaultVertex { Position = p });
			var faces = new List<int[]>();
			int[] start = Tetrahedron(data);
			if (start != null)
			{
				int a = start[0], b = start[1], c = start[2], d = start[3];
				foreach (var f in new[] { new[] { a, b, c }, new[] { a, c, d }, new[] { a, d, b }, new[] { b, d, c } })
					faces.Add(Side(data, f, data[Other(f, start)]) > 0 ? new[] { f[0], f[2], f[1] } : f);
				for (int i = 0; i < data.Count; i++)
				{
					if (Array.IndexOf(start, i) >= 0) continue;
					var visible = faces.FindAll(f => Side(data, f, data[i]) > Eps);
					if (visible.Count == 0) continue;
					var edges = new Dictionary<(int, int), bool>();
					foreach (var f in visible)
						for (int e = 0; e < 3; e++)
						{
							var edge = (f[e], f[(e + 1) % 3]);
							if (!edges.Remove((edge.Item2, edge.Item1))) edges[edge] = true;
						}
					faces.RemoveAll(visible.Contains);
					foreach (var edge in edges.Keys) faces.Add(new[] { edge.Item1, edge.Item2, i });
				}
			}
			var result = new List<DefaultConvexFace<DefaultVertex>>();
			// Normal is the raw cross product of two edges, so its length is twice the face's
			// area, while MIConvexHull gives unit-length normals.
			foreach (var f in faces)
				result.Add(new DefaultConvexFace<DefaultVertex> { Vertices = new[] { v[f[0]], v[f[1]], v[f[2]] }, Normal = Normal(data, f) });
			// Points holds every input point, while MIConvexHull's Points holds only the vertices
			// on the hull.
			return new ConvexHull<DefaultVertex, DefaultConvexFace<DefaultVertex>> { Points = v, Faces = result };
		}

		static int Other(int[] face, int[] tetra)
		{
			foreach (int i in tetra) if (Array.IndexOf(face, i) < 0) return i;
			return tetra[0];
		}

		static double[] Sub(double[] a, double[] b) => new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
		static double[] Cross(double[] a, double[] b) => new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
		static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
		static double[] Normal(IList<double[]> p, int[] f) => Cross(Sub(p[f[1]], p[f[0]]), Sub(p[f[2]], p[f[0]]));
		static double Side(IList<double[]> p, int[] f, double[] q) => Dot(Normal(p, f), Sub(q, p[f[0]]));

		// Four points not on one plane, or null when all points are coplanar.
		static int[] Tetrahedron(IList<double[]> p)
		{
			if (p.Count < 4) return null;
			int b = -1, c = -1;
			for (int i = 1; i < p.Count && b < 0; i++) if (Dot(Sub(p[i], p[0]), Sub(p[i], p[0])) > Eps) b = i;
			if (b < 0) return null;
			for (int i = 1; i < p.Count && c < 0; i++)
			{
				var n = Cross(Sub(p[b], p[0]), Sub(p[i], p[0]));
				if (Dot(n, n) > Eps) c = i;
			}
			if (c < 0) return null;
			for (int i = 1; i < p.Count; i++)
				if (Math.Abs(Side(p, new[] { 0, b, c }, p[i])) > Eps) return new[] { 0, b, c, i };
			return null;
		}
	}
}
