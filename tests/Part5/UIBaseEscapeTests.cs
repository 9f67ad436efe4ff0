/*
 * Feeds Escape taps to a UIBaseInternal on the main camera and checks the static CurrentScreen.
 * The first tap opens the escape menu and the second closes it. With the main UI hidden, a tap
 * changes nothing.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class UIBaseEscapeTests
{
	[Fact]
	public void EscOpensAndClosesTheEscapeMenuOnlyWhileTheToolbarShows()
	{
		UIHost.LogIn();
		UIBaseInternal.CurrentScreen = UIBaseInternal.ScreenState.Normal;
		new GameObject("Main Camera", typeof(Camera)).AddComponent<UIBaseInternal>();
		PlayMode.Run(2);
		Input.FeedKeyTap(KeyCode.Escape);
		PlayMode.Run(2);
		Assert.Equal(UIBaseInternal.ScreenState.EscapeMenu, UIBaseInternal.CurrentScreen);
		Input.FeedKeyTap(KeyCode.Escape);
		PlayMode.Run(2);
		Assert.Equal(UIBaseInternal.ScreenState.Normal, UIBaseInternal.CurrentScreen);
		UIManager.MainUI.gameObject.SetActive(false);
		Input.FeedKeyTap(KeyCode.Escape);
		PlayMode.Run(2);
		Assert.Equal(UIBaseInternal.ScreenState.Normal, UIBaseInternal.CurrentScreen);
	}
}
