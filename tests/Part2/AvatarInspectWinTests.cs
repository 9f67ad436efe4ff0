/*
 * Shows the avatar window for another user's avatar and checks that it holds that avatar's ID.
 * Hide is then expected to deactivate it and reset the ID to zero.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class AvatarInspectWinTests
{
	[Fact]
	public void InspectingAnotherAvatarShowsTheWindowAndHideClosesIt()
	{
		UIHost.LogIn();
		var other = UIHost.OtherAvatar();
		var win = UIManager.AvatarWin;
		win.Show(other);
		PlayMode.Run(3);
		Assert.True(win.gameObject.activeSelf);
		Assert.Equal(other.AvatarID, win.AvatarID);
		win.Hide();
		Assert.False(win.gameObject.activeSelf);
		Assert.Equal(0u, win.AvatarID);
	}
}
