/*
 * Sets up a main camera carrying PostProcessingBehaviour, GammaFakeLinearBaseInternal and a
 * PostFXControllerBaseInternal with a blank default profile. It adds a PostZoneBaseInternal with
 * field of view 50, far plane 800 and a bloom profile. The camera keeps 60 until
 * WorldManager.RegisterPlayer supplies a player, and then takes the zone's lens values and bloom.
 * LoadProfile is asserted without running a frame, so its swap must act at once.
 */
using App;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.StandIn;
using Xunit;

// A region's global post zone: once the local player is there it sets the camera's lens and post profile; LoadProfile swaps the profile.
[Collection("PlayMode")]
public class PostZoneTests
{
	/// <summary>
	/// The bloom settings are read into s, changed and written back whole, since settings blocks in
	/// this post-processing API are value types.
	/// </summary>
	static SpacePostProcessingProfile Bloom(float intensity)
	{
		var p = ScriptableObject.CreateInstance<SpacePostProcessingProfile>();
		p.bloom.enabled = true;
		var s = p.bloom.settings;
		s.bloom.intensity = intensity;
		p.bloom.settings = s;
		return p;
	}

	[Fact]
	public void GlobalZoneSetsTheLensAndProfileForThePlayerAndLoadProfileSwapsIt()
	{
		PlayMode.Reset();
		CameraManager.ResetCamera();
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		// Inactive while its components are added, so their start-up runs with all of them on the
		// camera.
		cam.SetActive(false);
		var camera = cam.AddComponent<Camera>();
		var ppb = cam.AddComponent<PostProcessingBehaviour>();
		cam.AddComponent<GammaFakeLinearBaseInternal>();
		cam.AddComponent<PostFXControllerBaseInternal>().DefaultProfile = ScriptableObject.CreateInstance<SpacePostProcessingProfile>();
		cam.SetActive(true);
		var zoneGo = new GameObject("Post Zone");
		zoneGo.SetActive(false);
		var zone = zoneGo.AddComponent<PostZoneBaseInternal>();
		zone.FieldOfView = 50;
		zone.FrustumMaximum = 800;
		zone.Profile = Bloom(3);
		zoneGo.SetActive(true);
		PlayMode.Run(3);
		Assert.Equal(60f, camera.fieldOfView);   // waits for the player

		var player = new GameObject("PlayerChar");
		// Disabled, so the object serves only as the player that RegisterPlayer records.
		player.AddComponent<AvatarComponentBaseInternal>().enabled = false;
		WorldManager.RegisterPlayer(player);
		PlayMode.Run(3);
		Assert.Equal(50f, camera.fieldOfView);
		Assert.Equal(800f, camera.farClipPlane);
		Assert.Equal(3f, ppb.profile.bloom.settings.bloom.intensity);

		zone.LoadProfile(Bloom(5));
		// No frame runs between LoadProfile and this check.
		Assert.Equal(5f, ppb.profile.bloom.settings.bloom.intensity);
	}
}
