/*
 * The MainCamera helper resets play mode and sets CameraManager.MainCamera directly, at the
 * origin. Each test places lights at known distances from it and runs two frames so the
 * components' Update calls can apply.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Lights, flares and shadows fade with the main camera's distance (Update on each light).
[Collection("PlayMode")]
public class LightFadeTests
{
	static Camera MainCamera()
	{
		PlayMode.Reset();
		var cam = new GameObject("Main Camera").AddComponent<Camera>();
		CameraManager.MainCamera = cam;
		return cam;
	}

	[Fact]
	public void LightsAndFlaresDimWithDistanceAndGoOutBeyondTheMaximum()
	{
		MainCamera();
		var near = new GameObject("Near").AddComponent<Light>();
		near.intensity = 2f;
		// At 15 of a 20 maximum, the asserted intensity of 0.5 is a quarter of the 2 set here.
		near.transform.position = new Vector3(15, 0, 0);
		near.gameObject.AddComponent<LightDistanceBaseInternal>().MaxDistance = 20;
		var far = new GameObject("Far").AddComponent<Light>();
		// At 25 this light is past its maximum of 20, so it is expected to be switched off.
		far.transform.position = new Vector3(25, 0, 0);
		far.gameObject.AddComponent<LightDistanceBaseInternal>().MaxDistance = 20;
		var flare = new GameObject("Flare").AddComponent<LensFlare>();
		// At 5 the flare is inside its MinDistance of 10, so it is expected at full brightness 1.
		flare.transform.position = new Vector3(0, 0, 5);
		var fd = flare.gameObject.AddComponent<LensFlareDistanceBaseInternal>();
		fd.MinDistance = 10; fd.MaxDistance = 20;
		PlayMode.Run(2);
		Assert.Equal(0.5f, near.intensity, 3);
		Assert.True(near.enabled);
		Assert.False(far.enabled);
		Assert.Equal(1f, flare.brightness, 3);
	}

	[Fact]
	public void ShadowsAreOffBelowTheQualityPresetAndFadeOutFarAway()
	{
		var cam = MainCamera();
		var pc = cam.gameObject.AddComponent<PerformanceControllerBaseInternal>();
		var lights = new Light[2];
		for (int i = 0; i < 2; i++)
		{
			lights[i] = new GameObject("Light " + i).AddComponent<Light>();
			lights[i].shadows = LightShadows.Soft;
			lights[i].transform.position = new Vector3(i * 50, 0, 0);
			// A FadeSpeed of 100 lets a fade finish within the two frames run.
			lights[i].gameObject.AddComponent<LightPerformanceShadowBaseInternal>().FadeSpeed = 100f;
		}
		// Preset 1 turns off the shadows of both lights. Preset 4 keeps them on the light at 0 and
		// fades out the one at 50.
		pc.QualityPreset = 1;
		PlayMode.Run(2);
		Assert.All(lights, l => Assert.Equal(LightShadows.None, l.shadows));
		pc.QualityPreset = 4;
		PlayMode.Run(2);
		Assert.Equal(LightShadows.Soft, lights[0].shadows);
		Assert.Equal(LightShadows.None, lights[1].shadows);
	}
}
