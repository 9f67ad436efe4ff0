/*
 * Runs the bootstrap's dev login against the test server and reads the result from the static
 * login error and session state.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The start: the dev login form of BootstrapBaseInternal, filled and clicked as the player does it.
[Collection("PlayMode")]
public class DevLoginTests
{
	static void LoginFromForm(string user, string password)
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		// Both are reset first so the stop condition below starts false and only this run's
		// outcome can end it.
		LoginScreenBaseInternal.LoginError = "";
		Session.UserName = null;
		PlayerPrefs.SetString("Username", user);
		PlayerPrefs.SetString("Password", password);
		// The form reads its credentials and server addresses from these saved preferences.
		PlayerPrefs.SetString("DBAddress", Host.Server + "/worldapi");
		PlayerPrefs.SetString("AssetAddress", Host.Server + "/assets");
		Prefabs.Register();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("Bootstrap").AddComponent<BootstrapBaseInternal>();
		// A few frames let the bootstrap draw the form before "Login" is clicked.
		PlayMode.Run(3);
		GuiInput.ClickButton("Login");
		// Stops on any error text, or once logged in with region 21 loaded, giving up after 600
		// frames.
		PlayMode.RunUntil(() => LoginScreenBaseInternal.LoginError != "" || Session.UserName != null && WorldManager.GetCurrent()?.ID == 21, 600);
	}

	[Fact]
	public void RightPasswordLogsInAndLoadsTheRegion()
	{
		LoginFromForm("tester", "secret");
		Assert.Equal("tester", Session.UserName);
		Assert.Equal(1001u, Session.AvatarID);
		Assert.Equal("Welcome Plaza", WorldManager.GetCurrent().Name);
		Assert.Equal("", LoginScreenBaseInternal.LoginError);
	}

	[Theory]
	[InlineData("tester", "wrong")]
	[InlineData("", "")]
	public void WrongPasswordOrNoUserShowsTheServersReason(string user, string password)
	{
		// A wrong password and an empty user should both surface the same server message.
		LoginFromForm(user, password);
		Assert.Equal("Invalid username or password.", LoginScreenBaseInternal.LoginError);
		Assert.Null(Session.UserName);
	}
}
