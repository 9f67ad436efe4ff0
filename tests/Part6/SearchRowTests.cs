using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The search results' rows, built by the search window from the server's answer: a user row opens the profile and
// a private chat, a region row its info window.
[Collection("PlayMode")]
public class SearchRowTests
{
	class SearchWin : SearchWinBaseInternal { }   // the prefab's search window

	[Fact]
	public void UserAndRegionRowsOpenTheirWindows()
	{
		UIHost.LogIn();
		GameObject prefab = UIHost.Make(typeof(SearchWin));
		var search = prefab.GetComponent<SearchWin>();
		search.OriginalSearchResultObj = UIHost.Make(typeof(SearchResultItemBaseInternal));
		search.OriginalSearchResultObj.transform.SetParent(prefab.transform);
		search = Object.Instantiate(prefab).GetComponent<SearchWin>();
		search.gameObject.SetActive(true);
		search.RegionTgl.isOn = search.UserTgl.isOn = search.ClothingTgl.isOn = search.OthersTgl.isOn = true;
		SearchResultItemBaseInternal Row(string text)
		{
			search.SearchInput.text = text;
			search.SearchValueOnChanged();
			SearchResultItemBaseInternal[] rows = null;
			PlayMode.RunUntil(() => (rows = search.GetComponentsInChildren<SearchResultItemBaseInternal>().Where(r => r.NameTxt.text.ToLower() == text).ToArray()).Any(), 300);
			return rows.Single();
		}
		SearchResultItemBaseInternal user = Row("guest");
		Assert.True(user.ActionBtn.gameObject.activeSelf);
		user.ActionBtnOnClick();
		Assert.Equal("guest", UIManager.MainUI.ChatWin.ChannelNameTxt.text);
		user.DetailBtnOnClick();
		Assert.Equal(1002u, UIManager.PlayerWin.PlayerId);
		SearchResultItemBaseInternal region = Row("garden");
		Assert.Equal(SearchResultType.Region, region.ItemInfo.Type);
		region.DetailBtnOnClick();
		Assert.True(UIManager.RoomInfoWin.gameObject.activeSelf);
	}
}
