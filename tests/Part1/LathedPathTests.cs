/*
 * Generates a wall along a path and checks the mesh: the vertex count, the height, the triangle
 * count, and that the two triangles of each segment face the same way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class LathedPathTests
{
	/// <summary>
	/// Gives the unit normal of the triangle starting at index tri, from the cross product of its
	/// two edges.
	/// </summary>
	static Vector3 Normal(Vector3[] v, int[] t, int tri) => Vector3.Cross(v[t[tri + 1]] - v[t[tri]], v[t[tri + 2]] - v[t[tri]]).normalized;

	[Fact]
	public void WallAlongThePathHasTwoLikeFacingTrianglesPerSegment()
	{
		PlayMode.Reset();
		var go = new GameObject("wall");
		go.transform.position = new Vector3(1, 0, 0);
		go.AddComponent<MeshFilter>();
		var path = go.AddComponent<LathedPathBaseInternal>();
		// Three points make two segments and six vertices: one at the ground and one at height 2
		// for each point.
		path.Generate(new List<Vector3> { new Vector3(1, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 0, 2) }, 2f);
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = mesh.vertices;
		int[] t = mesh.triangles;
		Assert.Equal(6, v.Length);
		// Vertices are local: the first point equals the object's position, so its top vertex is
		// (0,2,0).
		Assert.Equal(new Vector3(0, 2, 0), v[1]);
		Assert.Equal(12, t.Length);
		for (int quad = 0; quad < 2; quad++)
			Assert.True(Vector3.Dot(Normal(v, t, quad * 6), Normal(v, t, quad * 6 + 3)) > 0.99f);
	}

	[Fact]
	public void FewerThanThreePointsMakesNoMesh()
	{
		PlayMode.Reset();
		var go = new GameObject("wall");
		go.AddComponent<MeshFilter>();
		go.AddComponent<LathedPathBaseInternal>().Generate(new List<Vector3> { Vector3.zero, Vector3.right }, 1f);
		// With only two points, no mesh is assigned.
		Assert.Null(go.GetComponent<MeshFilter>().sharedMesh);
	}
}
