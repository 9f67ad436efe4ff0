using App;
using UnityEngine.StandIn;
using Xunit;

// The profile window's actions on another player: a flower gift is paid from the balance and counted on the profile,
// the ignore button toggles, a friend is removed and asked again.
[Collection("PlayMode")]
public class ProfileActionsTests
{
	[Fact]
	public void FlowerGiftIsPaidAndCountedAndIgnoreToggles()
	{
		UIHost.LogIn();
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, "giver6", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		PlayerWinBaseInternal win = UIManager.PlayerWin;
		win.Show(1602);
		PlayMode.RunUntil(() => win.UserNameTxt.text != "", 600);
		Assert.Equal("gifted6", win.UserNameTxt.text);
		win.SocialFlowerAddBtnClick();
		PlayMode.RunUntil(() => win.SocialFlowerTxt.text == "1", 600);
		Assert.Equal(250, Session.Silver);
		Assert.True(win.SocialFlowerAddBtn.interactable);
		win.BanBtnOnClick();
		Assert.True(FriendIdRegistry.IsUserIgnored(1602));
		win.BanBtnOnClick();
		Assert.False(FriendIdRegistry.IsUserIgnored(1602));
	}

	[Fact]
	public void FriendIsRemovedThenAskedAgainFromTheProfile()
	{
		UIHost.LogIn();
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, "giver6", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		done = false;
		Session.LoadFriendList(() => done = true);
		PlayMode.RunUntil(() => done, 300);
		PlayerWinBaseInternal win = UIManager.PlayerWin;
		win.Show(1602);
		Assert.True(win.FriendRemoveBtn.gameObject.activeSelf && !win.FriendAddBtn.gameObject.activeSelf);
		win.FriendRemoveBtnOnClick();
		PlayMode.RunUntil(() => !Session.IsAvatarFriend(1602), 300);
		win.Hide();
		win.Show(1602);
		Assert.True(win.FriendAddBtn.gameObject.activeSelf && win.FriendAddBtn.interactable);
		win.FriendAddBtnOnClick();
		PlayMode.Run(30);
		Assert.False(win.FriendAddBtn.interactable);
		done = false;
		Session.LoadFriendList(() => done = true);
		PlayMode.RunUntil(() => done, 300);
		Assert.False(Session.IsAvatarFriend(1602));   // a request, until the other one accepts it
	}
}
