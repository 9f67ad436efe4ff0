using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class LightProbeGeneratorTests
{
	/// <summary>
	/// The LightProbeGroup is added first, since the generators write into its probePositions.
	/// </summary>
	static T Make<T>() where T : Component
	{
		var go = new GameObject("probes");
		go.AddComponent<LightProbeGroup>();
		return go.AddComponent<T>();
	}

	[Fact]
	public void NavMeshGeneratorPlacesProbesOverTheBakedTriangles()
	{
		PlayMode.Reset();
		// A thin 10 m x 1 m triangle: area 5 m², one Halton sample; its long side is not its height.
		BakedNavMesh.Triangulation = new NavMeshTriangulation { vertices = new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 1) }, indices = new[] { 0, 1, 2 }, areas = new[] { 0 } };
		// Triangulation is static, so the finally block clears it and other tests don't see this
		// mesh.
		try
		{
			var probes = Make<ProbeNavMesh>();
			probes.Update = true;
			probes.ForceUpdate();
			Vector3[] p = probes.GetComponent<LightProbeGroup>().probePositions;
			// ForceUpdate clears the Update flag once the probes are placed.
			Assert.False(probes.Update);
			Assert.Equal(9, p.Length); // 3 corners x 3 levels; the one sample lands on a corner
			// The middle level sits 2.5 m above the corner at (10,0,1).
			Assert.Contains(new Vector3(10, 2.5f, 1), p);
			Assert.All(p, v => Assert.Contains(v.y, new[] { 0.1f, 2.5f, 50f }));
		}
		finally { BakedNavMesh.Triangulation = null; }
	}

	[Fact]
	public void BoxGeneratorKeepsTheGridInsideItsBox()
	{
		PlayMode.Reset();
		var area = Make<ProbeAreaBaseInternal>();
		// MustBeInside keeps every probe within 5 m of the centre, half the box's 10 m.
		area.MustBeInside = true;
		area.Update = true;
		// The gizmo callback runs the generation while Update is set.
		area.OnDrawGizmosSelected();
		Vector3[] p = area.GetComponent<LightProbeGroup>().probePositions;
		Assert.Equal(125, p.Length); // 5 x 5 x 5 grid over 10 m at density 5, the corner at the origin included
		// The spacing is 10 / 4 = 2.5 m, giving -5, -2.5, 0, 2.5 and 5 on each axis.
		Assert.Contains(new Vector3(-5, -5, -5), p);
		Assert.All(p, v => Assert.True(Mathf.Abs(v.x) <= 5 && Mathf.Abs(v.y) <= 5 && Mathf.Abs(v.z) <= 5));
	}

	[Fact]
	public void DropPlaneLaysTheRoofGridOverItsPlane()
	{
		PlayMode.Reset();
		var plane = Make<ProbeDropPlaneBaseInternal>();
		plane.transform.position = new Vector3(100, 0, 100);   // the grid is relative to the plane
		plane.Update = true;
		plane.OnDrawGizmosSelected();   // the inspector's Update tick; the ground hits need physics, which the stand-in doesn't run
		Vector3[] p = plane.GetComponent<LightProbeGroup>().probePositions;
		Assert.False(plane.Update);
		// Four cells a side give five points a side, 2.5 m apart from -5 to 5: 5 x 5 = 25.
		Assert.Equal(25, p.Length); // 4 x 4 cells over 10 m at density 5
		Assert.Contains(new Vector3(-5, 0, -5), p);
		Assert.Contains(new Vector3(5, 0, 5), p);
		Assert.Contains(new Vector3(-2.5f, 0, 0), p);
	}
}
