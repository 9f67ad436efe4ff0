// Stand-in for the outside library MeshSimplification: only the members the project calls, written from its callers.
using System.Collections.Generic;
using UnityEngine;

namespace nobnak.Geometry
{
    public class EdgeCost
    {
        public int v0, v1;
        public double cost;
        public Vector3 target;
        public float t;
        internal int stamp0, stamp1;
    }

    public class FaceDatabase
    {
        internal readonly List<int[]> faces = new List<int[]>();
        internal readonly List<bool> alive = new List<bool>();
        public int FaceCount { get; internal set; }
    }

    public class BinaryHeap<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly System.Comparison<T> _compare;

        public BinaryHeap(System.Comparison<T> compare) { _compare = compare; }

        public int Count { get { return _items.Count; } }

        public void Add(T item)
        {
            _items.Add(item);
            int i = _items.Count - 1;
            while (i > 0)
            {
                int p = (i - 1) / 2;
                if (_compare(_items[i], _items[p]) >= 0) break;
                (_items[i], _items[p]) = (_items[p], _items[i]);
                i = p;
            }
        }

        // The cheapest item, or the default when the heap is empty.
        public T RemoveFront()
        {
            if (_items.Count == 0) return default(T);
            T front = _items[0];
            _items[0] = _items[_items.Count - 1];
            _items.RemoveAt(_items.Count - 1);
            int i = 0;
            while (true)
            {
                int l = 2 * i + 1, r = l + 1, m = i;
                if (l < _items.Count && _compare(_items[l], _items[m]) < 0) m = l;
                if (r < _items.Count && _compare(_items[r], _items[m]) < 0) m = r;
                if (m == i) break;
                (_items[i], _items[m]) = (_items[m], _items[i]);
                i = m;
            }
            return front;
        }
    }

    // Garland-Heckbert simplification: each collapse merges the edge whose merged point adds the least quadric error.
    public class Simplification
    {
        public readonly FaceDatabase faceDb = new FaceDatabase();
        public readonly BinaryHeap<EdgeCost> costs = new BinaryHeap<EdgeCost>((a, b) => a.cost.CompareTo(b.cost));

        private readonly Vector3[] _pos;
        private readonly Vector2[] _uv, _uv2;
        private readonly Vector3[] _normals;
        private readonly double[][] _quadrics;
        private readonly int[] _stamps;
        private readonly bool[] _removed;
        private readonly List<HashSet<int>> _vertexFaces = new List<HashSet<int>>();

        public Simplification(Vector3[] vertices, int[] triangles, Vector2[] uv, Vector2[] uv2, Vector3[] normals)
        {
            int n = vertices.Length;
            _pos = (Vector3[])vertices.Clone();
            _uv = uv != null && uv.Length == n ? (Vector2[])uv.Clone() : null;
            _uv2 = uv2 != null && uv2.Length == n ? (Vector2[])uv2.Clone() : null;
            _normals = normals != null && normals.Length == n ? (Vector3[])normals.Clone() : null;
            _quadrics = new double[n][];
            _stamps = new int[n];
            _removed = new bool[n];
            for (int i = 0; i < n; i++)
            {
                _quadrics[i] = new double[10];
                _vertexFaces.Add(new HashSet<int>());
            }
            for (int f = 0; f + 2 < triangles.Length; f += 3)
            {
                int[] face = { triangles[f], triangles[f + 1], triangles[f + 2] };
                int id = faceDb.faces.Count;
                faceDb.faces.Add(face);
                faceDb.alive.Add(true);
                faceDb.FaceCount++;
                double[] plane = Plane(face);
                foreach (int v in face)
                {
                    _vertexFaces[v].Add(id);
                    AddPlane(_quadrics[v], plane);
                }
            }
            // Edges of one face are the outline: a steep plane across each keeps it from moving inwards.
            var edgeFaces = new Dictionary<long, int>();
            foreach (int[] face in faceDb.faces)
                for (int k = 0; k < 3; k++)
                {
                    long key = EdgeKey(face[k], face[(k + 1) % 3]);
                    edgeFaces[key] = edgeFaces.TryGetValue(key, out int c) ? c + 1 : 1;
                }
            foreach (int[] face in faceDb.faces)
                for (int k = 0; k < 3; k++)
                {
                    int a = face[k], b = face[(k + 1) % 3];
                    if (a == b || edgeFaces[EdgeKey(a, b)] != 1) continue;
                    double[] fp = Plane(face);
                    Vector3 across = Vector3.Cross(_pos[b] - _pos[a], new Vector3((float)fp[0], (float)fp[1], (float)fp[2])).normalized;
                    double[] border = { across.x * BorderWeight, across.y * BorderWeight, across.z * BorderWeight, -Vector3.Dot(across, _pos[a]) * BorderWeight };
                    AddPlane(_quadrics[a], border);
                    AddPlane(_quadrics[b], border);
                }
            foreach (long key in edgeFaces.Keys)
            {
                int a = (int)(key >> 32), b = (int)(key & 0xffffffff);
                if (a != b)
                    costs.Add(MakeCost(a, b));
            }
        }

        public void CollapseEdge(EdgeCost edge)
        {
            if (edge == null || _removed[edge.v0] || _removed[edge.v1] || edge.stamp0 != _stamps[edge.v0] || edge.stamp1 != _stamps[edge.v1])
                return;
            int keep = edge.v0, drop = edge.v1;
            foreach (int f in _vertexFaces[drop])
            {
                int[] face = faceDb.faces[f];
                for (int k = 0; k < 3; k++)
                    if (face[k] == drop) face[k] = keep;
                if (face[0] == face[1] || face[1] == face[2] || face[0] == face[2])
                {
                    if (faceDb.alive[f])
                    {
                        faceDb.alive[f] = false;
                        faceDb.FaceCount--;
                    }
                    foreach (int v in face) _vertexFaces[v].Remove(f);
                }
                else
                {
                    _vertexFaces[keep].Add(f);
                }
            }
            _vertexFaces[drop].Clear();
            _removed[drop] = true;
            _pos[keep] = edge.target;
            if (_uv != null) _uv[keep] = Vector2.Lerp(_uv[keep], _uv[drop], edge.t);
            if (_uv2 != null) _uv2[keep] = Vector2.Lerp(_uv2[keep], _uv2[drop], edge.t);
            if (_normals != null) _normals[keep] = Vector3.Lerp(_normals[keep], _normals[drop], edge.t).normalized;
            for (int i = 0; i < 10; i++) _quadrics[keep][i] += _quadrics[drop][i];
            _stamps[keep]++;
            var neighbours = new HashSet<int>();
            foreach (int f in _vertexFaces[keep])
                foreach (int v in faceDb.faces[f])
                    if (v != keep) neighbours.Add(v);
            foreach (int v in neighbours)
                costs.Add(MakeCost(keep, v));
        }

        public void ToMesh(out Vector3[] vertices, out int[] triangles, out Vector2[] uv, out Vector2[] uv2, out Vector3[] normals)
        {
            var remap = new Dictionary<int, int>();
            var tris = new List<int>();
            for (int f = 0; f < faceDb.faces.Count; f++)
            {
                if (!faceDb.alive[f]) continue;
                foreach (int v in faceDb.faces[f])
                {
                    int index;
                    if (!remap.TryGetValue(v, out index))
                    {
                        index = remap.Count;
                        remap.Add(v, index);
                    }
                    tris.Add(index);
                }
            }
            vertices = new Vector3[remap.Count];
            uv = new Vector2[_uv != null ? remap.Count : 0];
            uv2 = new Vector2[_uv2 != null ? remap.Count : 0];
            normals = new Vector3[_normals != null ? remap.Count : 0];
            foreach (var pair in remap)
            {
                vertices[pair.Value] = _pos[pair.Key];
                if (_uv != null) uv[pair.Value] = _uv[pair.Key];
                if (_uv2 != null) uv2[pair.Value] = _uv2[pair.Key];
                if (_normals != null) normals[pair.Value] = _normals[pair.Key];
            }
            triangles = tris.ToArray();
        }

        private const double BorderWeight = 30;

        private static long EdgeKey(int a, int b)
        {
            return ((long)Mathf.Min(a, b) << 32) | (uint)Mathf.Max(a, b);
        }

        private EdgeCost MakeCost(int a, int b)
        {
            var q = new double[10];
            for (int i = 0; i < 10; i++) q[i] = _quadrics[a][i] + _quadrics[b][i];
            var edge = new EdgeCost { v0 = a, v1 = b, stamp0 = _stamps[a], stamp1 = _stamps[b], cost = double.MaxValue };
            foreach (float t in new[] { 0f, 0.5f, 1f })
            {
                Vector3 p = Vector3.Lerp(_pos[a], _pos[b], t);
                double e = Error(q, p);
                if (e < edge.cost)
                {
                    edge.cost = e;
                    edge.target = p;
                    edge.t = t;
                }
            }
            return edge;
        }

        private double[] Plane(int[] face)
        {
            Vector3 n = Vector3.Cross(_pos[face[1]] - _pos[face[0]], _pos[face[2]] - _pos[face[0]]).normalized;
            return new double[] { n.x, n.y, n.z, -Vector3.Dot(n, _pos[face[0]]) };
        }

        private static void AddPlane(double[] q, double[] p)
        {
            q[0] += p[0] * p[0]; q[1] += p[0] * p[1]; q[2] += p[0] * p[2]; q[3] += p[0] * p[3];
            q[4] += p[1] * p[1]; q[5] += p[1] * p[2]; q[6] += p[1] * p[3];
            q[7] += p[2] * p[2]; q[8] += p[2] * p[3];
            q[9] += p[3] * p[3];
        }

        private static double Error(double[] q, Vector3 v)
        {
            double x = v.x, y = v.y, z = v.z;
            return q[0] * x * x + 2 * q[1] * x * y + 2 * q[2] * x * z + 2 * q[3] * x
                 + q[4] * y * y + 2 * q[5] * y * z + 2 * q[6] * y
                 + q[7] * z * z + 2 * q[8] * z + q[9];
        }
    }
}
