using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A scene's camera lock: while enabled, the player can't move, the camera is held fixed and the toolbar is hidden.
[Collection("PlayMode")]
public class CameraLockTests
{
	[Fact]
	public void EnabledLockHoldsTheFixedCameraAndStopsThePlayerUntilDisabled()
	{
		UIHost.LogIn();
		UIManager.MainUI.Show();
		var (playerChar, avatar) = Host.Player();
		PlayMode.Frame();   // the player has started
		// The camera is tagged MainCamera so the camera manager can find it.
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		// A second lock after the first is disabled shows that disabling fully restores the player
		// camera, movement and toolbar.
		foreach (var name in new[] { "Cutscene", "Puzzle view" })
		{
			var cameraLock = new GameObject(name).AddComponent<CameraLock>();
			// Enabling takes effect within a frame. Disabling, checked next, takes effect at once.
			PlayMode.Frame();
			Assert.Equal((CameraType.FixedCam, false, true), (CameraManager.CurrentCameraType, avatar.Controller.CanMove, !UIManager.MainUI.gameObject.activeSelf));
			cameraLock.enabled = false;
			Assert.Equal((CameraType.PlayerCam, true, false), (CameraManager.CurrentCameraType, avatar.Controller.CanMove, !UIManager.MainUI.gameObject.activeSelf));
		}
	}
}
