using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A focus point placed in a region: a click takes the camera to its fixed view, a second click gives it back to the player.
[Collection("PlayMode")]
public class FocusCameraTests
{
	[Fact]
	public void ClickHoldsTheCameraAtTheTargetAndASecondClickReturnsIt()
	{
		PlayMode.Reset();
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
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
		PlayMode.Run(2);

		var click = focus.GetComponent<ClickableBaseInternal>();
		click.InvokeClick();
		PlayMode.Run(2);
		Assert.Equal(CameraType.FixedCam, CameraManager.CurrentCameraType);
		Assert.Equal(target.position, CameraManager.FixedTransform.position);
		Assert.Equal(90f, CameraManager.FixedTransform.eulerAngles.y, 3);

		click.InvokeClick();
		PlayMode.Run(2);
		Assert.Equal(CameraType.PlayerCam, CameraManager.CurrentCameraType);
	}
}
