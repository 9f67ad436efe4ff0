using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A focus point placed in a region: a click takes the camera to its fixed view, a second click gives it back to the player.
[Collection("PlayMode")]
public class FocusCameraTests
{
	static ClickableBaseInternal FocusPoint()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		// The camera stays inactive until DefaultProfile is set, so its components wake with the
		// profile in place.
		cam.SetActive(false);
		cam.AddComponent<Camera>();
		cam.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
		cam.AddComponent<GammaFakeLinearBaseInternal>();
		cam.AddComponent<PostFXControllerBaseInternal>().DefaultProfile = ScriptableObject.CreateInstance<SpacePostProcessingProfile>();
		cam.SetActive(true);
		var target = new GameObject("View").transform;
		target.position = new Vector3(4, 2, -3);
		target.rotation = Quaternion.Euler(0, 90, 0);
		var focus = new GameObject("Painting").AddComponent<FocusCameraBaseInternal>();
		focus.TargetCameraPosition = target;
		// The focus point adds its clickable while starting, so two frames pass before it is
		// fetched.
		PlayMode.Run(2);
		return focus.GetComponent<ClickableBaseInternal>();
	}

	[Fact]
	public void ClickHoldsTheCameraAtTheTargetAndASecondClickReturnsIt()
	{
		PlayMode.Reset();
		var click = FocusPoint();
		click.InvokeClick();
		PlayMode.Run(2);
		Assert.Equal(CameraType.FixedCam, CameraManager.CurrentCameraType);
		Assert.Equal(new Vector3(4, 2, -3), CameraManager.FixedTransform.position);
		// The yaw of 90 from the target view is compared to 3 decimals.
		Assert.Equal(90f, CameraManager.FixedTransform.eulerAngles.y, 3);

		// A second click on the same focus point switches back to the player camera.
		click.InvokeClick();
		PlayMode.Run(2);
		Assert.Equal(CameraType.PlayerCam, CameraManager.CurrentCameraType);
	}

	// Inspecting an avatar (its window) first gives the camera back from any focus point.
	[Fact]
	public void InspectingAnAvatarReleasesTheFocusCamera()
	{
		UIHost.LogIn();
		FocusPoint().InvokeClick();
		PlayMode.Run(2);
		Assert.Equal(CameraType.FixedCam, CameraManager.CurrentCameraType);
		var other = UIHost.OtherAvatar();
		// Showing the avatar window alone gives up the fixed camera. Only the leaving of FixedCam
		// is asserted.
		UIManager.AvatarWin.Show(other);
		PlayMode.Run(2);
		Assert.NotEqual(CameraType.FixedCam, CameraManager.CurrentCameraType);
	}
}
