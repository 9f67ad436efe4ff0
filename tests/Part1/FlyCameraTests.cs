/*
 * Builds a main camera, the local player and a character camera rig. It then taps F4 and F3 in
 * turn, checking the fly mode, the camera type and whether the player can move, and taps Escape
 * after each. Fly mode and snap-to-horizon are static, so both are reset first.
 */
using App;
using Cinemachine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The orbit camera's fly modes from the keyboard: F4 (keyboard and mouse) and F3 (SpaceNavigator) hold the player and take the camera; Esc gives both back.
[Collection("PlayMode")]
public class FlyCameraTests
{
	[Fact]
	public void F4FliesTheCameraWithRightDragAndF3TakesItTooEscReturnsToTheAvatar()
	{
		PlayMode.Reset();
		CameraManager.ResetCamera();
		CharacterCameraBaseInternal.FlyCameraMode = CharacterCameraBaseInternal.FlyCameraModeType.Inactive;
		CharacterCameraBaseInternal.SpaceNavigatorHorizon = false;
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var (playerChar, avatar) = Host.Player();
		var rig = new GameObject("Camera Rig");
		// Inactive until Pivot and the virtual camera are set, so the rig starts with both.
		rig.SetActive(false);
		var cam = rig.AddComponent<CharacterCameraBaseInternal>();
		cam.Pivot = new GameObject("Pivot").transform;
		cam.Camera = new GameObject("VCam").AddComponent<DistanceCheckingVirtualCamera>();
		rig.SetActive(true);
		PlayMode.Run(2);
		// Set by hand so the test can see each fly mode take movement away and Escape give it
		// back.
		avatar.Controller.CanMove = true;

		foreach (var (key, mode) in new[] { (KeyCode.F4, CharacterCameraBaseInternal.FlyCameraModeType.KeyboardAndMouse), (KeyCode.F3, CharacterCameraBaseInternal.FlyCameraModeType.SpaceNavigator) })
		{
			Input.FeedKeyTap(key);
			PlayMode.Run(2);
			Assert.Equal(mode, CharacterCameraBaseInternal.FlyCameraMode);
			Assert.True(CameraManager.CurrentCameraType == CameraType.FixedCam);
			Assert.False(avatar.Controller.CanMove);
			Assert.False(CharacterCameraBaseInternal.SpaceNavigatorHorizon);   // the key that enables SpaceNavigator leaves snap-to-horizon as it was
			if (key == KeyCode.F4)
			{
				// In keyboard-and-mouse mode, holding the right button with the vertical axis at 1
				// for five frames moves the fixed camera along its own forward. Both inputs are
				// released before the check.
				var start = CameraManager.FixedTransform.position;
				Input.FeedMouseButtonDown(1);
				Input.FeedAxis("Vertical", 1);
				PlayMode.Run(5);
				Input.FeedAxis("Vertical", 0);
				Input.FeedMouseButtonUp(1);
				PlayMode.Run(1);
				Assert.True(Vector3.Dot(CameraManager.FixedTransform.position - start, CameraManager.FixedTransform.forward) > 0);
			}
			Input.FeedKeyTap(KeyCode.Escape);
			PlayMode.Run(2);
			Assert.Equal(CharacterCameraBaseInternal.FlyCameraModeType.Inactive, CharacterCameraBaseInternal.FlyCameraMode);
			Assert.False(CameraManager.CurrentCameraType == CameraType.FixedCam);
			Assert.True(avatar.Controller.CanMove);
		}
	}
}
