using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class MapWinTests
{
	[Fact]
	public void ExploreOpensTheMapWithARowPerRegionAndARowClickShowsItsRegion()
	{
		UIHost.LogIn();
		UIBlank.Window<MapWinBaseInternal>("MapWinPrefab", ("OriginalRoomObj", typeof(RoomItemBaseInternal)));
		var prefab = UIManager.Instance.MapWinPrefab.GetComponent<MapWinBaseInternal>();
		prefab.CategoryButtons = new List<Button> { UIBlank.Build<Button>(), UIBlank.Build<Button>(), UIBlank.Build<Button>() };
		prefab.MapIcons = new List<MapIcon>();
		UIManager.MainUI.ExploreBtnOnClick();
		MapWinBaseInternal map = UIManager.MapWin;
		Assert.True(PlayMode.RunUntil(() => map.MapRegionName.text == "Welcome Plaza", 300));
		var rows = map.GetComponentsInChildren<RoomItemBaseInternal>();
		var garden = System.Array.Find(rows, r => r.NameTxt.text == "Garden");
		Assert.Equal("0 / 50", garden.AmountTxt.text);
		garden.ItemBtnOnClick();
		Assert.Equal("Garden", map.MapRegionName.text);
		Assert.True(PlayMode.RunUntil(() => map.MapRegionDescription.text.Contains("A quiet garden."), 300));
		map.SearchInput.text = "plaza";
		map.SearchBtn_Onclick();
		Assert.True(PlayMode.RunUntil(() => !garden.gameObject.activeSelf, 300));
	}
}
