using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The friends window's rows and category headers (UIManager.FriendsWin): a header click opens or closes its list,
// a friend row opens the profile, a request row asks to accept or decline.
[Collection("PlayMode")]
public class FriendsListTests
{
	static FriendsWinBaseInternal Open()
	{
		UIHost.LogIn("popular15");
		var win = UIManager.FriendsWin;
		var row = UIHost.Make(typeof(FriendItemBaseInternal));   // the prefab's row template
		row.transform.SetParent(win.transform);
		win.OriginalFriendObj = row;
		win.FriendItems = new System.Collections.Generic.List<FriendItemBaseInternal>();   // a serialized list, never null in Unity
		bool loaded = false;
		Session.LoadFriendList(() => loaded = true);   // the user's, not one left by an earlier login
		PlayMode.RunUntil(() => loaded, 300);
		win.Show();
		return win;
	}

	static string[] Shown(FriendsWinBaseInternal win) =>
		win.FriendItems.Where(i => i.gameObject.activeSelf).Select(i => i.NameTxt.text).ToArray();

	[Fact]
	public void HeaderClickOpensAndClosesItsList()
	{
		var win = Open();
		// Category headers start closed, so no rows show until a header is clicked.
		Assert.Empty(Shown(win));
		win.FriendsTitle.CategoryOnClick();
		Assert.Equal(new[] { "guest" }, Shown(win));
		Assert.True(win.FriendsTitle.DownArrow.activeSelf);
		win.FriendsTitle.CategoryOnClick();
		Assert.Empty(Shown(win));
		Assert.True(win.FriendsTitle.RightArrow.activeSelf);
		win.SearchInput.text = "gu";
		win.SearchInputOnChanged();
		// A search while the friends list is closed still shows nothing.
		Assert.Empty(Shown(win));
	}

	[Fact]
	public void FriendRowOpensTheProfileAndARequestRowDeclinesOnConfirm()
	{
		var win = Open();
		win.FriendsTitle.CategoryOnClick();
		win.RequestsTitle.CategoryOnClick();
		Assert.Equal(new[] { "guest", "pal" }, Shown(win));

		// Rows follow header order: the friend first, then the request.
		win.FriendItems[0].ButtonOnClick();
		Assert.True(UIManager.PlayerWin.gameObject.activeSelf);
		win.FriendItems[1].ButtonOnClick();
		// Cancel on the confirm declines the request; the row goes at once, the server's list
		// follows.
		ConfirmWinBaseInternal.Instance.CancelBtn_OnClick();
		Assert.Equal(new[] { "guest" }, Shown(win));
		PlayMode.RunUntil(() => Session.FriendRequests.Count == 0, 300);
		Assert.Empty(Session.FriendRequests);
	}
}
