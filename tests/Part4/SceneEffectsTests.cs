/*
 * Contains two tests driven by play-mode frames. The underwater camera effect is switched through
 * the static PlayerInWater flag and must change fog density and clear flags, then put them back.
 * The sail strip gets four corner transforms and zero resolution and is checked for the two-sided,
 * sagging mesh it builds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SceneEffectsTests
{
	[Fact]
	public void UnderwaterCameraSwapsFogWhileThePlayerIsInWaterAndRestoresIt()
	{
		PlayMode.Reset();
		WaterZoneBaseInternal.PlayerInWater = false;
		RenderSettings.fogDensity = 0.01f;
		var cam = new GameObject("cam");
		cam.AddComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
		var fx = cam.AddComponent<UnderwaterCameraEffectBaseInternal>();
		// A frame with the flag still false comes first, so the switch happens on a later frame
		// with fog 0.01 and Skybox already in place.
		PlayMode.Frame();
		WaterZoneBaseInternal.PlayerInWater = true;
		PlayMode.Frame();
		Assert.True(fx.Underwater);
		Assert.Equal(0.1f, RenderSettings.fogDensity);
		Assert.Equal(CameraClearFlags.SolidColor, cam.GetComponent<Camera>().clearFlags);
		WaterZoneBaseInternal.PlayerInWater = false;
		PlayMode.Frame();
		Assert.Equal(0.01f, RenderSettings.fogDensity);
		Assert.Equal(CameraClearFlags.Skybox, cam.GetComponent<Camera>().clearFlags);
	}

	[Fact]
	public void SailStripBuildsASubdividedTwoSidedSailThatSagsBetweenItsPoints()
	{
		PlayMode.Reset();
		var sail = new GameObject("sail");
		sail.transform.position = new Vector3(100, 0, 100);
		sail.AddComponent<MeshFilter>();
		var strip = sail.AddComponent<SailStripBaseInternal>();
		strip.Resolution = 0;
		strip.Gravity = 0.5f;
		strip.Curvature = 1;
		strip.Points = new[] { new Vector3(100, 5, 100), new Vector3(100, 5, 104), new Vector3(104, 5, 104), new Vector3(104, 5, 100) }
			.Select(p => { var g = new GameObject("p"); g.transform.position = p; return g.transform; }).ToArray();
		PlayMode.Frame();
		var mesh = sail.GetComponent<MeshFilter>().sharedMesh;
		// 2 triangles x 4 (level 2) x 2 sides; 9 shared grid points x 2 sides
		Assert.Equal(2 * 4 * 2 * 3, mesh.triangles.Length);
		Assert.Equal(9 * 2, mesh.vertexCount);
		var v = mesh.vertices;
		// Vertices are local to the sail at (100,0,100), so the corner point at (100,5,100)
		// appears as (0,5,0).
		Assert.Contains(new Vector3(0, 5, 0), v);
		// With Gravity at 0.5, at least one vertex must sit below the corners' height of 5.
		Assert.True(v.Min(p => p.y) < 5f);
	}
}
