/*
 * Open logs into the UI host and gives the map window prefab a row template, three category
 * buttons and an empty icon list. It opens the map through the main UI's explore button, then
 * waits for the landing region's name and a full room list. Each test starts from Open and then
 * drives row clicks, the search box, the tabs or the enter button. It waits with RunUntil wherever
 * the window updates later.
 */
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class MapWinTests
{
	static MapWinBaseInternal Open()
	{
		UIHost.LogIn();
		// OriginalRoomObj receives an object carrying RoomItemBaseInternal, the component the
		// tests later read rows through.
		UIBlank.Window<MapWinBaseInternal>("MapWinPrefab", ("OriginalRoomObj", typeof(RoomItemBaseInternal)));
		var prefab = UIManager.Instance.MapWinPrefab.GetComponent<MapWinBaseInternal>();
		prefab.CategoryButtons = new List<Button> { UIBlank.Build<Button>(), UIBlank.Build<Button>(), UIBlank.Build<Button>() };
		prefab.MapIcons = new List<MapIcon>();
		UIManager.MainUI.ExploreBtnOnClick();
		MapWinBaseInternal map = UIManager.MapWin;
		Assert.True(PlayMode.RunUntil(() => map.MapRegionName.text == "Welcome Plaza", 300));
		map.RoomsScrollbar.value = 0;   // the list of an earlier opening is kept: ask for the whole list again
		map.SearchBtn_Onclick();
		// The scrollbar returning to 1 is the sign that the requested full list has arrived.
		Assert.True(PlayMode.RunUntil(() => map.RoomsScrollbar.value == 1, 300));
		return map;
	}

	[Fact]
	public void ExploreOpensTheMapWithARowPerRegionAndARowClickShowsItsRegion()
	{
		MapWinBaseInternal map = Open();
		var rows = map.GetComponentsInChildren<RoomItemBaseInternal>();
		var garden = System.Array.Find(rows, r => r.NameTxt.text == "Garden");
		Assert.Equal("0 / 50", garden.AmountTxt.text);
		garden.ItemBtnOnClick();
		Assert.Equal("Garden", map.MapRegionName.text);
		// The name changes at once on click, but the description arrives later, hence the wait.
		Assert.True(PlayMode.RunUntil(() => map.MapRegionDescription.text.Contains("A quiet garden."), 300));
		map.SearchInput.text = "plaza";
		map.SearchBtn_Onclick();
		// The held row reference is checked with activeSelf, so a search that leaves the garden
		// out deactivates its row rather than destroying it.
		Assert.True(PlayMode.RunUntil(() => !garden.gameObject.activeSelf, 300));
	}

	[Fact]
	public void ARegionsIconShowsAsItsBrandAndASearchWithNoMatchSelectsNoHiddenRow()
	{
		MapWinBaseInternal map = Open();
		// The brand image is off while the landing region shows and turns on once the garden,
		// which has an icon, is selected.
		Assert.False(map.MapBrand.enabled);
		System.Array.Find(map.GetComponentsInChildren<RoomItemBaseInternal>(), r => r.NameTxt.text == "Garden").ItemBtnOnClick();
		Assert.True(PlayMode.RunUntil(() => map.MapBrand.enabled, 300));
		Assert.Equal(4, map.MapBrand.sprite.texture.width);
		map.SearchInput.text = "no such room";
		map.SearchBtn_Onclick();
		// GetComponentsInChildren skips inactive objects, so a length of 0 means no row is left
		// active; the selected region must still be Garden.
		Assert.True(PlayMode.RunUntil(() => map.GetComponentsInChildren<RoomItemBaseInternal>().Length == 0, 300));
		Assert.Equal("Garden", map.MapRegionName.text);
	}

	// A search does not replace a tab's list: back on the Public tab, all public regions are listed again.
	[Fact]
	public void ThePublicTabAfterASearchListsAllPublicRegionsAgain()
	{
		MapWinBaseInternal map = Open();
		map.SearchInput.text = "gar";
		map.SearchBtn_Onclick();
		Assert.True(PlayMode.RunUntil(() => map.GetComponentsInChildren<RoomItemBaseInternal>().Length == 1, 300));
		// Leaving for the Friends tab and coming back must rebuild the public list. All three
		// names show that the "gar" filter no longer applies.
		map.FriendRoomBtn_OnClick();
		map.PublicRoomBtn_OnClick();
		Assert.Equal(new[] { "Welcome Plaza", "Garden", "Guest Loft" }, System.Array.ConvertAll(map.GetComponentsInChildren<RoomItemBaseInternal>(), r => r.NameTxt.text));
	}

	[Fact]
	public void ARowsEnterButtonClosesTheMapAndTakesThePlayerToItsRegion()
	{
		MapWinBaseInternal map = Open();
		var plaza = System.Array.Find(map.GetComponentsInChildren<RoomItemBaseInternal>(), r => r.NameTxt.text == "Welcome Plaza");
		plaza.EnterBtnOnClick();   // the landing region: the shared player stays where other tests expect it
		Assert.False(map.gameObject.activeSelf);
		// The move is already under way when the map closes, and the test waits until the world
		// reports region 21 and is no longer busy.
		Assert.True(WorldManager.IsBusy());
		Assert.True(PlayMode.RunUntil(() => WorldManager.GetRegionId() == 21 && !WorldManager.IsBusy(), 600));
	}
}
