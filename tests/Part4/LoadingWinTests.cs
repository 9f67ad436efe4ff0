/*
 * Builds the loading window in a blank UI and calls Show, ShowDownloadMeter, Hide and
 * HideDownloadMeter on it directly. It then runs a full bootstrap from stored login preferences
 * and clicks Login.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The loading screen: the overlay and the download meter share one window, which closes when the last of them does;
// the login form's button shows its logging-in screen.
[Collection("PlayMode")]
public class LoadingWinTests
{
	[Fact]
	public void LoadingOverlayAndDownloadMeterKeepTheWindowUntilBothAreHidden()
	{
		PlayMode.Reset();
		var win = UIBlank.Build<LoadingWinBaseInternal>();
		LoadingWinBaseInternal.Instance.Show(true);
		LoadingWinBaseInternal.Instance.ShowDownloadMeter();
		Assert.True(win.ModalWinBgObj.activeSelf);
		Assert.False(string.IsNullOrEmpty(win.HelpTipText.text));
		// Hiding the overlay alone only turns off LoadingWinObj, and the window object stays
		// active while the meter still uses it.
		win.Hide();
		Assert.True(win.gameObject.activeSelf);
		Assert.False(win.LoadingWinObj.activeSelf);
		win.HideDownloadMeter();
		Assert.False(win.gameObject.activeSelf);
	}

	[Fact]
	public void TheLoginButtonShowsTheLoggingInScreenWithAnimatedDots()
	{
		PlayMode.Reset();
		// Pace is switched on because this test checks an animation that changes from one frame to
		// the next.
		PlayMode.Pace = true;
		PlayerPrefs.SetString("Username", "tester");
		PlayerPrefs.SetString("Password", "secret");
		PlayerPrefs.SetString("DBAddress", Host.Server + "/worldapi");
		PlayerPrefs.SetString("AssetAddress", Host.Server + "/assets");
		Prefabs.Register();
		new GameObject("Bootstrap").AddComponent<BootstrapBaseInternal>();
		// Three frames pass before the Login button is clicked.
		PlayMode.Run(3);
		GuiInput.ClickButton("Login");
		PlayMode.Frame();
		var win = LoadingWinBaseInternal.Instance;
		Assert.True(win.gameObject.activeSelf && win.LoadingSceneObj.activeSelf);
		Assert.Equal((ValviVik.Teldevik.Utility.Translation.Get("GeneralLoggingIn"), "", false), (win.SceneName.text, win.SceneDescription.text, win.SceneLogo.gameObject.activeSelf));
		PlayMode.Frame();
		// One frame later, the status text is expected to begin with the scene name, with the dots
		// following it.
		Assert.StartsWith(win.SceneName.text, win.LoadingSceneStatus.text);
	}
}
