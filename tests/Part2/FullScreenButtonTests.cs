/*
 * Puts a main camera with the performance controller into the scene, then presses the full-screen
 * button twice through OnPointerDown and expects each press to flip Screen.fullScreen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class FullScreenButtonTests
{
	[Fact]
	public void PressingTheButtonTogglesFullScreenThroughTheCameraController()
	{
		PlayMode.Reset();
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<PerformanceControllerBaseInternal>();
		var button = new GameObject("FullScreen").AddComponent<SWFullScreenButtonBaseInternal>();
		PlayMode.Frame();
		// The starting state is read rather than assumed, so the test holds whether the screen
		// begins windowed or full.
		bool before = Screen.fullScreen;

		button.OnPointerDown(new PointerEventData(EventSystem.current));
		Assert.Equal(!before, Screen.fullScreen);
		button.OnPointerDown(new PointerEventData(EventSystem.current));
		Assert.Equal(before, Screen.fullScreen);
	}
}
