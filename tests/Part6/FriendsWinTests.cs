using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The friends window from the HUD's friends button: the friend list from the server and a received friend request,
// one row each, filtered by the search box.
[Collection("PlayMode")]
public class FriendsWinTests
{
	[Fact]
	public void ListsFriendsAndRequestsAndFiltersByName()
	{
		UIHost.LogIn();
		FriendsWinBaseInternal win = UIManager.FriendsWin;
		win.OriginalFriendObj = UIHost.Make(typeof(FriendItemBaseInternal));
		win.OriginalFriendObj.transform.SetParent(win.ContentRect);
		win.FriendItems = new System.Collections.Generic.List<FriendItemBaseInternal>();   // a serialised list, empty in the prefab
		win.FriendsTitle.IsOpened = win.RequestsTitle.IsOpened = true;
		bool loaded = false;
		Session.LoadFriendList(() => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		Session.FriendRequests.Add(new FriendRequest { ID = 1003, RequestID = 501, Name = "Ann" });
		UIManager.MainUI.FriendsBtnOnClick();
		string[] Shown() => win.ContentRect.GetComponentsInChildren<FriendItemBaseInternal>().Select(i => i.NameTxt.text).OrderBy(n => n).ToArray();
		Assert.Equal(new[] { "Ann", "guest" }, Shown());
		win.SearchInput.text = "GU";
		win.SearchInputOnChanged();
		Assert.Equal(new[] { "guest" }, Shown());
	}
}
