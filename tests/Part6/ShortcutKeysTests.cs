using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// UIManager's free keys over the HUD: F1 toggles the help window, F12 the player's own profile, Alt+arrows move
// between the open chat channels.
[Collection("PlayMode")]
public class ShortcutKeysTests
{
	static void Tap(KeyCode key)
	{
		Input.FeedKeyTap(key);
		PlayMode.Run(3);
	}

	[Fact]
	public void F1F12AndAltArrowsWorkTheirWindows()
	{
		UIHost.LogIn();
		ChatWinBaseInternal chat = UIManager.MainUI.ChatWin;
		Tap(KeyCode.F1);
		Assert.True(UIManager.HelpWin.gameObject.activeSelf);
		Tap(KeyCode.F1);
		Assert.False(UIManager.HelpWin.gameObject.activeSelf);

		Tap(KeyCode.F12);
		PlayMode.RunUntil(() => UIManager.PlayerWin.UserNameTxt.text == "tester", 600);
		Assert.True(UIManager.PlayerWin.gameObject.activeSelf);
		Tap(KeyCode.F12);
		Assert.False(UIManager.PlayerWin.gameObject.activeSelf);

		chat.InitChat(new ChatChannel(ChannelType.User, "Ann", "1003"));
		chat.InitChat(new ChatChannel(ChannelType.User, "Bob", "1004"));
		Input.FeedKeyDown(KeyCode.LeftAlt);
		Tap(KeyCode.LeftArrow);
		Assert.Equal("Ann", chat.ChannelNameTxt.text);
		Tap(KeyCode.RightArrow);
		Input.FeedKeyUp(KeyCode.LeftAlt);
		Assert.Equal("Bob", chat.ChannelNameTxt.text);
	}
}
