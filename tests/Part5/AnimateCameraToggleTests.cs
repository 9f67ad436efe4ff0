using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The main UI's "animate camera" toggle, shown while a gesture's cutscene runs: switched off, the cutscene gives the camera
// back to the player at once, and the next cutscene leaves it there (the choice is kept in PlayerPrefs).
[Collection("PlayMode")]
public class AnimateCameraToggleTests
{
	[Fact]
	public void SwitchedOffTheCutsceneLeavesThePlayerCamera()
	{
		UIHost.LogIn();
		CameraManager.ResetCamera();
		PlayerPrefs.DeleteKey("SpaceAnimateCamera");   // a player who never switched it
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var player = new GameObject("PlayerChar");
		player.AddComponent<AvatarComponentBaseInternal>().enabled = false;
		// Key 0 of SpawnParameters is the avatar id. Matching Session.AvatarID makes the gesture
		// the player's own, which moves the camera.
		player.GetComponent<AvatarComponentBaseInternal>().AvatarID = Session.AvatarID;
		WorldManager.RegisterPlayer(player);
		var main = UIManager.MainUI;
		main.AnimateCameralTgl.onValueChanged.AddListener(on => main.AnimateCameralTglOnClick());   // as the scene wires the toggle
		var cutscene = new GameObject("Cutscene");
		cutscene.AddComponent<Animation>().clip = new AnimationClip();
		new GameObject("Cam").transform.parent = cutscene.transform;

		AvatarEffectBaseInternal Play()
		{
			var effect = new GameObject("Bow").AddComponent<AvatarEffectBaseInternal>();
			effect.SpawnParameters = new Dictionary<object, object> { { 0, (int)Session.AvatarID }, { 1, "items/97/bow.bundle" } };
			var movement = new GameObject("Shot").AddComponent<AvatarEffectCameraMovementBaseInternal>();
			movement.transform.SetParent(effect.transform);
			(movement.LegacyAnimationClip, movement.ChildName, movement.FocusName, movement.EndTime) = (cutscene, "Cam", "", 0.5f);
			// Three frames for the effect to start its cutscene and take the camera.
			PlayMode.Run(3);
			return effect;
		}
		var first = Play();
		// With no saved choice, the toggle is shown and on.
		Assert.True(main.AnimateCameraObj.activeSelf && main.AnimateCameralTgl.isOn);
		Assert.Equal(CameraType.FixedCam, CameraManager.CurrentCameraType);
		// Changing isOn fires onValueChanged, which reaches the listener added above.
		main.AnimateCameralTgl.isOn = false;
		PlayMode.Run(2);
		Assert.Equal(CameraType.PlayerCam, CameraManager.CurrentCameraType);
		Assert.True(first == null && !main.AnimateCameraObj.activeSelf);   // the cutscene was its only part: it ends

		// With the toggle off, the next cutscene ends within the same three frames, and the toggle
		// stays off.
		var second = Play();
		Assert.True(second == null && !main.AnimateCameralTgl.isOn);
		Assert.Equal(CameraType.PlayerCam, CameraManager.CurrentCameraType);
	}
}
