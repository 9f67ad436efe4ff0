using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The profile window, opened from the HUD's profile picture: the profile is loaded from the server.
[Collection("PlayMode")]
public class PlayerProfileTests
{
	[Fact]
	public void ProfilePictureOpensTheOwnProfile()
	{
		UIHost.LogIn();
		UIManager.MainUI.ProfileImageOnClick();
		PlayerWinBaseInternal win = UIManager.PlayerWin;
		// The profile arrives from the server; this waits up to 600 frames for the name.
		PlayMode.RunUntil(() => win.UserNameTxt.text != "", 600);
		Assert.True(win.gameObject.activeSelf);
		// This is the logged-in account's own profile.
		Assert.Equal("tester", win.UserNameTxt.text);
	}
}
