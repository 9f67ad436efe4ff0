/*
 * Builds an octree over a mesh's triangles, storing each triangle by the index of its first entry
 * in mesh.triangles. A node splits into eight children once it holds eight triangles, down to
 * depth six.
 */
using System.Collections.Generic;
using UnityEngine;

// Oct-tree of a mesh's triangles: each triangle sits in the smallest cell that holds all three of its corners.
public class APAObjectDictionary
{
	private const int MaxDepth = 6;
	private const int SplitCount = 8;

	public class Node
	{
		public Bounds Bounds;
		public List<int> Triangles = new List<int>();
		public Node[] Children;
	}

	public Node Root { get; private set; }

	public void Init(Mesh mesh)
	{
		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;
		Bounds bounds = mesh.bounds;
		// Padding the root keeps corners on the mesh's outer faces inside the child cells cut from
		// it.
		bounds.Expand(0.001f);
		Root = new Node { Bounds = bounds };
		for (int t = 0; t + 2 < triangles.Length; t += 3)
		{
			Insert(Root, t, vertices[triangles[t]], vertices[triangles[t + 1]], vertices[triangles[t + 2]], 0);
		}
	}

	private static void Insert(Node node, int triangle, Vector3 a, Vector3 b, Vector3 c, int depth)
	{
		// The split happens on the insert after the eighth triangle; triangles already in the node
		// stay there.
		if (node.Children == null && node.Triangles.Count >= SplitCount && depth < MaxDepth)
		{
			node.Children = new Node[8];
			Vector3 size = node.Bounds.extents;
			for (int i = 0; i < 8; i++)
			{
				// Bits 0, 1 and 2 of i pick the low or high half on x, y and z. Each child's size
				// equals the parent's extents, which is half the parent's size.
				Vector3 offset = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				node.Children[i] = new Node { Bounds = new Bounds(node.Bounds.center + Vector3.Scale(offset, size), size) };
			}
		}
		if (node.Children != null)
		{
			foreach (Node child in node.Children)
			{
				if (child.Bounds.Contains(a) && child.Bounds.Contains(b) && child.Bounds.Contains(c))
				{
					Insert(child, triangle, a, b, c, depth + 1);
					return;
				}
			}
		}
		// A triangle that no single child fully contains, such as one crossing a split plane,
		// stays at this level.
		node.Triangles.Add(triangle);
	}
}
