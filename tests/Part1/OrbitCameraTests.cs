/*
 * Builds an inactive rig holding a pivot, the CharacterCameraBaseInternal and a
 * DistanceCheckingVirtualCamera, with zoom limits of 1 to 10, then activates it and feeds input
 * over a few frames. It checks the starting distance, that a right-button drag turns the pivot's
 * yaw to RotateX, and that large wheel steps stop at each limit.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The player's orbit camera as the player prefab carries it: a right-button drag turns its pivot, the wheel zooms within its limits.
[Collection("PlayMode")]
public class OrbitCameraTests
{
	[Fact]
	public void RightDragOrbitsThePivotAndTheWheelZoomsWithinLimits()
	{
		PlayMode.Reset();
		CameraManager.ResetCamera();
		// FlyCameraMode is static; setting it to Inactive keeps a mode left by another test from
		// taking the input.
		CharacterCameraBaseInternal.FlyCameraMode = CharacterCameraBaseInternal.FlyCameraModeType.Inactive;
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var rig = new GameObject("Camera Rig");
		// Kept inactive until Pivot, Camera and the limits are set, so the component's start-up
		// sees them all.
		rig.SetActive(false);
		var pivot = new GameObject("Pivot").transform;
		pivot.SetParent(rig.transform);
		var cam = rig.AddComponent<CharacterCameraBaseInternal>();
		cam.Pivot = pivot;
		cam.Camera = new GameObject("VCam").AddComponent<DistanceCheckingVirtualCamera>();
		cam.ZoomMin = 1;
		cam.ZoomMax = 10;
		rig.SetActive(true);
		PlayMode.Run(2);
		// Distances are negative here: -3.4 before any zoom, and the limits 1 and 10 appear below
		// as -1 and -10.
		Assert.Equal(-3.4f, cam.Camera.DesiredDistance, 3);

		Input.FeedMouseButtonDown(1);
		Input.FeedAxis("Mouse X", 1);
		PlayMode.Run(5);
		Assert.True(cam.SpinMode);
		// The range 1 to 359 rules out a yaw of 0, so this fails if the drag did not turn the
		// pivot.
		Assert.InRange(pivot.localEulerAngles.y, 1f, 359f);
		Assert.Equal(cam.RotateX, pivot.localEulerAngles.y, 2);

		// A step of 1000 overshoots either limit in one frame, so the result shows the clamp.
		Input.FeedScroll(new Vector2(0, 1000));
		PlayMode.Run(1);
		Assert.Equal(-1f, cam.Camera.DesiredDistance, 3);
		Input.FeedScroll(new Vector2(0, -1000));
		PlayMode.Run(1);
		Assert.Equal(-10f, cam.Camera.DesiredDistance, 3);
	}
}
