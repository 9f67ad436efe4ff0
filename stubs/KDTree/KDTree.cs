// Stand-in for the outside library KDTree: only the members the project calls, written from its callers.
using System;
using UnityEngine;

public class KDTree
{
    public KDTree[] lr;
    public Vector3 pivot;
    public int pivotIndex;
    public int axis;

    public KDTree()
    {
        lr = new KDTree[2];
    }

    public static KDTree MakeFromArray(Vector3[] points)
    {
        int[] indices = new int[points.Length];
        for (int i = 0; i < indices.Length; i++)
            indices[i] = i;
        return MakeFromArrayInner(points, indices, 0, indices.Length - 1, 0);
    }

    private static KDTree MakeFromArrayInner(Vector3[] points, int[] inds, int start, int end, int depth)
    {
        if (end < start)
            return null;

        int axis = depth % 3;
        Array.Sort(inds, start, end - start + 1, new AxisComparer(points, axis));
        int mid = (start + end) / 2;

        KDTree root = new KDTree();
        root.axis = axis;
        root.pivotIndex = inds[mid];
        root.pivot = points[root.pivotIndex];
        root.lr[0] = MakeFromArrayInner(points, inds, start, mid - 1, depth + 1);
        root.lr[1] = MakeFromArrayInner(points, inds, mid + 1, end, depth + 1);
        return root;
    }

    private class AxisComparer : System.Collections.Generic.IComparer<int>
    {
        private readonly Vector3[] points;
        private readonly int axis;

        public AxisComparer(Vector3[] points, int axis)
        {
            this.points = points;
            this.axis = axis;
        }

        public int Compare(int a, int b)
        {
            return points[a][axis].CompareTo(points[b][axis]);
        }
    }
}
