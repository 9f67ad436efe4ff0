using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The global search on the top-right panel: typing (the input's onValueChanged calls SearchValueOnChanged) searches the
// server; a category toggle (onValueChanged calls ToggleOnClicked) narrows the shown results.
[Collection("PlayMode")]
public class SearchWinTests
{
	[Fact]
	public void TypedTextFindsResultsOfEveryTypeAndATickedCategoryKeepsOnlyItsOwn()
	{
		Host.Login();
		UIBlank.Build<ToolTipBaseInternal>();
		var go = new GameObject("Search");
		go.SetActive(false);
		// The result items are cloned from the OriginalSearchResultObj child, which carries a
		// SearchResultItemBaseInternal.
		var search = UIBlank.Build<SearchWinBaseInternal>(go, ("OriginalSearchResultObj", typeof(SearchResultItemBaseInternal)));
		go.SetActive(true);
		// "ar" matches both a region ("Garden") and a clothing item ("Detail Scarf").
		search.SearchInput.text = "ar";
		search.SearchValueOnChanged();
		// Inactive children are included and then filtered by activeSelf, so hidden items such as
		// the template are not counted.
		SearchResultItemBaseInternal[] Shown() => search.GetComponentsInChildren<SearchResultItemBaseInternal>(true).Where(i => i.gameObject.activeSelf).ToArray();
		PlayMode.RunUntil(() => Shown().Length > 0, 600);
		Assert.Contains(Shown(), i => i.ItemInfo.Type == SearchResultType.Region && i.NameTxt.text == "Garden");
		Assert.Contains(Shown(), i => i.ItemInfo.Type == SearchResultType.Clothing && i.NameTxt.text == "Detail Scarf");
		Assert.True(search.SearchOptionsObj.activeSelf);

		search.ClothingTgl.isOn = true;
		search.ToggleOnClicked();
		// Checked first because Assert.All would also pass on an empty list.
		Assert.NotEmpty(Shown());
		Assert.All(Shown(), i => Assert.Equal(SearchResultType.Clothing, i.ItemInfo.Type));
	}
}
