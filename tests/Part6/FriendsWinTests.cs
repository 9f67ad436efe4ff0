using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The friends window from the HUD's friends button: the friend list and a pending friend request from the server,
// one row each, filtered by the search box; the accepted request leaves the window.
[Collection("PlayMode")]
public class FriendsWinTests
{
	[Fact]
	public void ListsFriendsAndRequestsAndFiltersByNameAndAcceptingRemovesTheRequest()
	{
		UIHost.LogIn("friendly15");
		FriendsWinBaseInternal win = UIManager.FriendsWin;
		win.OriginalFriendObj = UIHost.Make(typeof(FriendItemBaseInternal));
		win.OriginalFriendObj.transform.SetParent(win.ContentRect);
		win.FriendItems = new System.Collections.Generic.List<FriendItemBaseInternal>();   // a serialised list, empty in the prefab
		// Both sections are open, so friend rows and request rows are both shown.
		win.FriendsTitle.IsOpened = win.RequestsTitle.IsOpened = true;
		bool loaded = false;
		// The lists are loaded before the window opens, so its first fill already has them.
		Session.LoadFriendList(() => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		UIManager.MainUI.FriendsBtnOnClick();
		string[] Shown() => win.ContentRect.GetComponentsInChildren<FriendItemBaseInternal>().Select(i => i.NameTxt.text).OrderBy(n => n).ToArray();
		// gifter is the pending request and guest the friend.
		Assert.Equal(new[] { "gifter", "guest" }, Shown());
		// The filter ignores case: "GU" matches guest but not gifter.
		win.SearchInput.text = "GU";
		win.SearchInputOnChanged();
		Assert.Equal(new[] { "guest" }, Shown());

		// The filter has hidden gifter's row, so inactive rows are searched too.
		win.ContentRect.GetComponentsInChildren<FriendItemBaseInternal>(true).Single(i => i.NameTxt.text == "gifter").ButtonOnClick();
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		// Accepting goes through the server; this waits until the request list is empty.
		PlayMode.RunUntil(() => Session.FriendRequests.Count == 0, 300);
		// Show rebuilds the rows from the updated lists.
		win.Show();
		Assert.Equal(new[] { "guest" }, Shown());
	}
}
