/*
 * Contains four component tests. God rays with three rays are checked on their single line
 * renderer. Caustics run for six frames to show every cookie texture. The export menu must store a
 * probe's baked map in a packager and skip a probe that already has a custom map. MoveObject is
 * checked for placing its target, and the forward-velocity trail for setting its time from the
 * body's direction of travel.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SpaceCoreEffectsTests
{
	[Fact]
	public void GodRaysBuildOneLineStripThroughEveryRayBelowTheEffect()
	{
		PlayMode.Reset();
		var go = new GameObject("rays");
		go.transform.position = new Vector3(0, 10, 0);
		var rays = go.AddComponent<GodRaysEffectBaseInternal>();
		rays.RayCount = 3; rays.TopRadius = 1; rays.BottomRadius = 2; rays.Depth = 8; rays.RayMaterial = new Material(Shader.Find("Unlit"));
		PlayMode.Frame();
		var line = go.GetComponent<LineRenderer>();
		// Three rays give 3 x 4 - 1 = 11 points. Point i*4 is at y 10, the effect's height, and
		// point i*4+1 is at y 2, which is 10 minus the depth of 8.
		Assert.Equal(3 * 4 - 1, line.positionCount);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(10f, line.GetPosition(i * 4).y, 3);
			Assert.Equal(2f, line.GetPosition(i * 4 + 1).y, 3);
		}
	}

	[Fact]
	public void CausticsCycleTheLightCookieThroughTheTextures()
	{
		PlayMode.Reset();
		var go = new GameObject("caustics");
		var light = go.AddComponent<Light>();
		var fx = go.AddComponent<UnderwaterCausticsEffectBaseInternal>();
		fx.CausticsTextures = new[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
		// At speed 30, six frames are expected to be enough for the cookie to show all three
		// textures.
		fx.Speed = 30;
		var seen = new System.Collections.Generic.HashSet<Texture>();
		for (int i = 0; i < 6; i++) { PlayMode.Frame(); seen.Add(light.cookie); }
		Assert.Equal(3, seen.Count);
	}

	[Fact]
	public void ReflectionProbeExportMenuStoresBakedMapsThatAwakeRestores()
	{
		PlayMode.Reset();
		var baked = new Texture2D(16, 16);
		var probe = new GameObject("probe").AddComponent<ReflectionProbe>();
		probe.bakedTexture = baked;
		var done = new GameObject("done").AddComponent<ReflectionProbe>();
		done.customBakedTexture = new Texture2D(16, 16);
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Tools/Export/Setup Reflection Probes for Export"));
		Assert.Same(baked, probe.GetComponent<ReflectionProbePackagerBaseInternal>().StoredMap);
		Assert.Null(done.GetComponent<ReflectionProbePackagerBaseInternal>());
		// The instantiated copy runs its packager's Awake, which is expected to restore the stored
		// map as the probe's custom baked texture.
		var copy = Object.Instantiate(probe.gameObject);
		Assert.Same(baked, copy.GetComponent<ReflectionProbe>().customBakedTexture);
	}

	[Fact]
	public void MoveObjectTeleportsItsTargetAndTrailLengthFollowsForwardSpeed()
	{
		PlayMode.Reset();
		var target = new GameObject("target");
		var mover = new GameObject("mover").AddComponent<MoveObjectBaseInternal>();
		mover.Target = target.transform; mover.Location = new Vector3(1, 2, 3); mover.Rotation = new Vector3(0, 90, 0);
		mover.Fire();
		Assert.Equal(new Vector3(1, 2, 3), target.transform.position);
		Assert.Equal(90f, target.transform.eulerAngles.y, 2);

		var car = new GameObject("car");
		var body = car.AddComponent<Rigidbody>();
		var trail = new GameObject("trail");
		trail.transform.SetParent(car.transform);
		trail.AddComponent<TrailRenderer>();
		var t = trail.AddComponent<TrailForwardVelocityBaseInternal>();
		body.velocity = Vector3.forward;
		PlayMode.Frame();
		// Forward velocity gives the trail its MaxTime, and backward velocity gives it MinTime.
		Assert.Equal(t.MaxTime, trail.GetComponent<TrailRenderer>().time, 3);
		body.velocity = -Vector3.forward;
		PlayMode.Frame();
		Assert.Equal(t.MinTime, trail.GetComponent<TrailRenderer>().time, 3);
	}
}
