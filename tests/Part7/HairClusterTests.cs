/*
 * The first test builds a convex hull from strand points. The second grows strands from a
 * two-vertex head mesh and checks the number of debug points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class HairClusterTests
{
	[Fact]
	public void VolumeMeshIsTheConvexHullOfTheStrandPoints()
	{
		PlayMode.Reset();
		var hair = new GameObject("Hair").AddComponent<HairClusterBaseInternal>();
		hair.VolumeMesh = true;
		var corners = new List<Vector3>();
		// The three low bits of i give x, y and z. For example, i = 5 (binary 101) gives the
		// corner (1, 0, 1).
		for (int i = 0; i < 8; i++) corners.Add(new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1));
		var strands = new List<HairStrand> {
			new HairStrand { Points = corners.Take(4).ToArray() },
			new HairStrand { Points = corners.Skip(4).Append(new Vector3(0.5f, 0.5f, 0.5f)).ToArray() } };
		hair.UpdateMesh(strands);
		int[] hull = hair.UpdatedMesh.GetTriangles(0);
		// A cube's hull has 6 faces of 2 triangles each, so there are 12 triangles and 36 indices.
		// The centre point is inside the cube, so it must not be a hull vertex.
		Assert.Equal(12 * 3, hull.Length);
		Vector3[] verts = hair.UpdatedMesh.vertices;
		Assert.DoesNotContain(hull.Select(i => verts[i]), v => v == new Vector3(0.5f, 0.5f, 0.5f));
	}

	[Fact]
	public void StrandsGrowToTheirLength()
	{
		PlayMode.Reset();
		var emitter = new GameObject("Emitter");
		var hair = new GameObject("Hair").AddComponent<HairClusterBaseInternal>();
		hair.SourceHead = new Mesh { vertices = new[] { Vector3.up, Vector3.up + Vector3.right }, normals = new[] { Vector3.up, Vector3.up } };
		hair.Emitters = new[] { emitter };
		hair.Clippers = new GameObject[0];
		hair.ClipBoxes = new BoxCollider[0];
		hair.HairLength = 0.25f;
		hair.StepDistance = 0.1f;
		hair.DensityDistance = 0.01f;
		hair.Init();
		hair.CreateStrands();
		// The expected count of 6 follows from two source vertices with up normals, a length of
		// 0.25, a step of 0.1 and no clippers.
		Assert.Equal(6, hair.DebugPoints);
	}
}
