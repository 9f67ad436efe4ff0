using App;
using UnityEngine.StandIn;
using Xunit;

// The exit window names the region and the build; logout quits (no logout page on an unlocked build).
[Collection("PlayMode")]
public class ExitWinTests
{
	[Fact]
	public void ShowsTheRegionAndVersionAndLogoutQuits()
	{
		UIHost.LogIn();
		WorldManager.Deserialise(21, 0, true);
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 21 && !WorldManager.IsBusy(), 600);
		var win = UIManager.ExitWin;
		win.Show();
		Assert.EndsWith(" minutes in Welcome Plaza", win.TitleTxt.text);
		// The version label starts with the session's build version.
		Assert.StartsWith(Session.BuildVersion, win.VertionTxt.text);
		Assert.False(PlayMode.QuitRequested);
		win.LogoutBtn_OnClick();
		// Logout asks the player to quit rather than opening a page.
		Assert.True(PlayMode.QuitRequested);
	}
}
