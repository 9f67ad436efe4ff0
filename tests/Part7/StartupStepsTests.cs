using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ValviVik.Teldevik.NewUI.Extend;
using Xunit;

// After a region loads, the startup steps wait for the main camera, then apply the settings and the UI scale.
[Collection("PlayMode")]
public class StartupStepsTests
{
	[Fact]
	public void StepsWaitForTheCameraThenScaleTheUI()
	{
		Host.Login();
		UIBlank.Build<LoadingWinBaseInternal>();
		var canvas = new GameObject("Canvas");
		var scaler = canvas.AddComponent<CanvasScaler>();
		canvas.AddComponent<ScalableCanvasBaseInternal>();
		// 7 marks that no startup step has scaled the canvas yet.
		scaler.scaleFactor = 7f;
		WorldManager.Deserialise(21, 0, true);
		PlayMode.RunUntil(() => !WorldManager.IsBusy(), 600);
		PlayMode.Run(10);
		// Still 7 after 10 frames: with no main camera, the steps wait.
		Assert.Equal(7f, scaler.scaleFactor);
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		PlayMode.Run(3);
		// Once the camera exists, the scale follows the screen width. For a width of 1920, it may
		// be up to 1.97.
		Assert.InRange(scaler.scaleFactor, 0.5f, Screen.width / 1000f + 0.05f);
	}
}
