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
		var go = new GameObject("Other Avatar");
		go.AddComponent<AvatarLoaderBaseInternal>().Details = new PlayerAvatar { Appearance = new PlayerAppearanceData() };
		var other = go.AddComponent<AvatarComponentBaseInternal>();
		other.AvatarID = Session.AvatarID + 1;
		go.AddComponent<CharacterController>();
		other.Controller = go.AddComponent<AvatarControllerBaseInternal>();
		PlayMode.Frame();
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
