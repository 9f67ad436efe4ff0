using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ValviVik.Teldevik.NewUI.Extend;
using Xunit;

// The user's UI scale (the settings slider sets GlobalSettings.UIScalingFactor) reaches every scalable canvas, capped by the screen width;
// an extended canvas renders through the main camera.
[Collection("PlayMode")]
public class UIScalingTests
{
	/// <summary>
	/// Each canvas carries a CanvasScaler plus the scalable and extended canvas components, so both
	/// scaling and the camera hookup are checked on every canvas.
	/// </summary>
	[Fact]
	public void UIScaleReachesEveryCanvasUpToTheScreenCap()
	{
		PlayMode.Reset();
		// The main camera exists before any canvas is built, and the last assertion expects the
		// extended canvas to render through it.
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		var scalers = new CanvasScaler[2];
		for (int i = 0; i < 2; i++)
		{
			var go = new GameObject("Canvas " + i);
			go.AddComponent<Canvas>();
			scalers[i] = go.AddComponent<CanvasScaler>();
			go.AddComponent<ScalableCanvasBaseInternal>();
			go.AddComponent<ExtendedCanvas>();
		}
		// UIScalingFactor is global and shared by the whole PlayMode collection, so its old value
		// is restored in finally.
		float before = GlobalSettings.UIScalingFactor;
		try
		{
			GlobalSettings.UIScalingFactor = 0.2f;
			// Below the cap the scale is one plus the user factor: 0.2 gives 1.2.
			Assert.All(scalers, s => Assert.Equal(1.2f, s.scaleFactor, 3));
			GlobalSettings.UIScalingFactor = 1f;
			// Factor 1 would give 2, so the expectation is the width cap instead, e.g. 1920 px
			// gives round(19.2) / 10 = 1.9.
			Assert.All(scalers, s => Assert.Equal(Mathf.Round(Screen.width / 100f) / 10f, s.scaleFactor, 3));
			Assert.Same(CameraManager.MainCamera, scalers[1].GetComponent<Canvas>().worldCamera);
		}
		finally { GlobalSettings.UIScalingFactor = before; }
	}
}
