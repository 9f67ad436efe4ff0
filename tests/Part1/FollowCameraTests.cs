/*
 * Gives a DynamicCamera a target, forward mode, and instant movement and rotation, lets five
 * frames run, and checks the camera's distance, side and aim.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The generic follow camera, run from its FixedUpdate on a camera object that the scene gives a target.
[Collection("PlayMode")]
public class FollowCameraTests
{
	[Fact]
	public void ForwardModeCameraSettlesBehindTheTargetAndLooksAtIt()
	{
		PlayMode.Reset();
		var target = new GameObject("Car").transform;
		target.position = new Vector3(5, 0, 5);
		var cam = new GameObject("Cam");
		cam.SetActive(false);
		var dc = cam.AddComponent<DynamicCamera>();
		dc.mainTarget = target;
		dc.modeSettings = new DynamicCamera.ModeSettings { cameraMode = DynamicCamera.CameraMode.Forward };
		// Instant modes let the camera reach its place within the five frames.
		dc.movementSettings = new DynamicCamera.MoveSettings { movementMode = DynamicCamera.MoveMode.Instant, rotationMode = DynamicCamera.RotationMode.Instant };
		cam.SetActive(true);
		PlayMode.Run(5);
		var offset = cam.transform.position - target.position;
		Assert.InRange(offset.magnitude, 7.5f, 15f);
		Assert.True(offset.z < 0);
		// Facing along minus the offset means looking at the target, to within a dot product of
		// 0.99.
		Assert.True(Vector3.Dot(cam.transform.forward, -offset.normalized) > 0.99f);
	}
}
