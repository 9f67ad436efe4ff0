/*
 * Builds an inactive main camera with post-processing, a gamma component and a post-effects
 * controller with a default profile, then activates it. It starts a gesture with two LUT children
 * whose half-second windows begin at 0 and 1 second. Lut() reads the user LUT only while it is
 * enabled, so the waits expect warm, then nothing, then cold, then the gesture destroyed with no
 * LUT left.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.StandIn;
using Xunit;

// A gesture's LUT children grade the camera's colours, each in its own time window, and hand the grading back when done.
[Collection("PlayMode")]
public class AvatarEffectLutTests
{
	[Fact]
	public void EachLutGradesTheCameraInItsWindowThenTheGradingIsCleared()
	{
		PlayMode.Reset();
		CameraManager.ResetCamera();
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		// The camera stays inactive while its components are added, so they all start together on
		// activation.
		cam.SetActive(false);
		cam.AddComponent<Camera>();
		var ppb = cam.AddComponent<PostProcessingBehaviour>();
		cam.AddComponent<GammaFakeLinearBaseInternal>();
		cam.AddComponent<PostFXControllerBaseInternal>().DefaultProfile = ScriptableObject.CreateInstance<SpacePostProcessingProfile>();
		cam.SetActive(true);
		Session.AvatarID = 0;
		var gesture = new GameObject("Sunset");
		var effect = gesture.AddComponent<AvatarEffectBaseInternal>();
		effect.ManualStart = true;
		Texture2D warm = new Texture2D(16, 16), cold = new Texture2D(16, 16);
		foreach (var (lut, from) in new[] { (warm, 0f), (cold, 1f) })
		{
			var child = new GameObject("LUT").AddComponent<AvatarEffectLUTBaseInternal>();
			child.transform.SetParent(gesture.transform);
			(child.LUTImage, child.StartTime, child.EndTime) = (lut, from, from + 0.5f);
		}
		effect.SetParameters(new GameObject("Avatar").transform, null);
		Texture Lut() => ppb.profile.userLut.enabled ? ppb.profile.userLut.settings.lut : null;

		Assert.True(PlayMode.RunUntil(() => Lut() == warm, 60));
		Assert.True(PlayMode.RunUntil(() => Lut() == null, 60));
		Assert.True(PlayMode.RunUntil(() => Lut() == cold, 60));
		Assert.True(PlayMode.RunUntil(() => gesture == null, 60));
		Assert.Null(Lut());
	}
}
