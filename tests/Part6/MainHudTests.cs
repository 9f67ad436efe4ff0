using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The main HUD, made by UIManager.MainUI: its buttons and UIManager's Ctrl shortcuts open and close the windows.
[Collection("PlayMode")]
public class MainHudTests
{
	[Fact]
	public void CtrlShortcutsAndButtonsOpenAndCloseWindows()
	{
		UIHost.LogIn();
		MainUIBaseInternal hud = UIManager.MainUI;
		Input.FeedKeyDown(KeyCode.LeftControl);
		Input.FeedKeyTap(KeyCode.F);
		PlayMode.Run(3);
		Assert.True(UIManager.FriendsWin.gameObject.activeSelf);
		Input.FeedKeyTap(KeyCode.I);
		PlayMode.Run(3);
		Input.FeedKeyUp(KeyCode.LeftControl);
		Assert.True(UIManager.InventoryWin.gameObject.activeSelf);

		// The button toggles, so the open friends window closes.
		hud.FriendsBtnOnClick();
		Assert.False(UIManager.FriendsWin.gameObject.activeSelf);
		hud.QuestsBtnOnClick();
		Assert.True(UIManager.QuestsWin.gameObject.activeSelf);
	}
}
