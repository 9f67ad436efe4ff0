/*
 * Play-mode tests of the login screens against the running host. Each test calls Open, which
 * connects, clears the user and scene, and shows a fresh login window. The tests cover logging in
 * with the remember toggle, upgrade-button visibility, a refused password and a guest sign-up.
 * Each then waits on world or window state until the server's answer has arrived.
 */
using ValviVik.Teldevik.Utility;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The login screens: the login window logs in and enters the world; the sign-up window makes a guest account and enters it.
[Collection("PlayMode")]
public class LoginWinTests
{
	static LoginUIBaseInternal Open()
	{
		// The window is reopened per test, and even per loop pass, so no state from an earlier one
		// carries over.
		Host.Connect();
		Session.UserName = null;
		WorldManager.ClearScene();
		// A fresh program: no region load left pending by an earlier run.
		foreach (string flag in new[] { "requestPending", "loadingInProgress" })
			typeof(WorldManager).GetField(flag, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		Prefabs.Register();
		// The scene needs a camera tagged MainCamera for the world load to find one.
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		// Builds the window from the named prefab, after which UIManager.LoginUI refers to it.
		UIBlank.Window<LoginUIBaseInternal>("LoginUIMiniPrefab");
		UIManager.LoginUI.gameObject.SetActive(true);
		return UIManager.LoginUI;
	}

	[Fact]
	public void LoginWindowLogsInAndLoadsTheLastVisitedRegion()
	{
		LoginWinBaseInternal win = Open().LoginWin;
		win.UsernameInput.text = "tester";
		win.PasswordInput.text = "secret";
		win.RememberTgl.isOn = true;
		win.LoginBtnOnClick();
		// The wait ends only when region 21 is current and no load is busy, so the assertions see
		// a settled world.
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 21 && !WorldManager.IsBusy(), 600);
		Assert.Equal("tester", Session.UserName);
		Assert.Equal(21, WorldManager.GetCurrent()?.ID);
		Assert.False(UIManager.LoginUI.gameObject.activeSelf);
		// Remember keeps the user name, and no password, for the next start.
		Assert.Equal("tester", PlayerPrefs.GetString("RememberUsername"));
		Assert.False(PlayerPrefs.HasKey("RememberPassword"));
	}

	[Fact]
	public void UpgradeButtonShowsForANewerVersionOnly()
	{
		foreach (var (build, shown) in new[] { ("711", false), (null, true) })   // the data's latest is 711; the client is 710 without a build number
		{
			LoginWinBaseInternal win = Open().LoginWin;
			win.LatestVersionBtn.gameObject.SetActive(false);
			if (build != null) Resources.Register("BuildVersion", new TextAsset(build));
			// OnUpgradeInfo is private, so it is called through reflection as the version check's
			// callback.
			var onUpgradeInfo = typeof(LoginWinBaseInternal).GetMethod("OnUpgradeInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			bool answered = false;
			AppBootstrap.CheckVersion(UpdateVersion.ReleaseVersion, Application.platform.ToString(), info => { onUpgradeInfo.Invoke(win, new object[] { info }); answered = true; });
			PlayMode.RunUntil(() => answered, 300);
			Assert.Equal(shown, win.LatestVersionBtn.gameObject.activeSelf);
		}
		// The window checked is the one from the last pass, and the latest version 711 appears
		// with dots as "7.1.1" in the translated text.
		Assert.Equal(Translation.Get("LoginWinLatestVersion", "7.1.1"), UIManager.LoginUI.LoginWin.LatestVerstionTxt.text);
	}

	[Fact]
	public void WrongPasswordShowsTheServersReasonAndKeepsTheWindow()
	{
		LoginWinBaseInternal win = Open().LoginWin;
		win.UsernameInput.text = "tester";
		win.PasswordInput.text = "wrong";
		win.LoginBtnOnClick();
		// The button becomes clickable again once the server's refusal arrives, which marks the
		// end of the attempt.
		PlayMode.RunUntil(() => win.LoginBtn.interactable, 300);
		Assert.Equal("Invalid username or password.", win.ErrorInfo.text);
		Assert.Null(Session.UserName);
	}

	[Fact]
	public void GuestSignUpMakesTheAccountAndEntersTheWorld()
	{
		SignUpWinBaseInternal win = Open().SignUpWin;
		win.SetGuest(true);
		win.NameInput.text = "Guest";
		win.ContinueBtnOnClick();
		// This refusal is checked right after the click with no wait.
		Assert.Equal("LoginUILongerName".Translate(), win.ErrorInfo.text);
		// The tick count's last five digits make the name differ between runs.
		string name = "Visitor" + System.Environment.TickCount % 100000;
		win.NameInput.text = name;
		win.ContinueBtnOnClick();
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 21 && !WorldManager.IsBusy(), 600);
		Assert.Equal(name, Session.UserName);
		Assert.True(Session.IsGuest);
		Assert.Equal(21, WorldManager.GetCurrent()?.ID);
	}
}
