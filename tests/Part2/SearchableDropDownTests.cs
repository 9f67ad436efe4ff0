/*
 * Builds a drop-down by hand (panel, grid, item template and input field) and checks setup from a
 * string list and from an id map, filtering as the user types, and selection by click. The
 * selection listener records "content#id", so each pick checks both the text and the id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class SearchableDropDownTests
{
	static SWDropDownListBaseInternal Make(List<string> picked)
	{
		var root = new GameObject("DropDown");
		var dd = root.AddComponent<SWDropDownListBaseInternal>();
		dd.ListPanelObj = new GameObject("Panel");
		dd.ListPanelObj.transform.SetParent(root.transform);
		var grid = new GameObject("Grid");
		grid.transform.SetParent(dd.ListPanelObj.transform);
		dd.ListGridGroup = grid.AddComponent<GridLayoutGroup>();
		dd.ListGridGroupRect = grid.GetComponent<RectTransform>() ?? grid.AddComponent<RectTransform>();
		dd.ListItemOriginalObj = new GameObject("Item");
		dd.ListItemOriginalObj.transform.SetParent(grid.transform);
		var item = dd.ListItemOriginalObj.AddComponent<ListItemBaseInternal>();
		item.ItemText = dd.ListItemOriginalObj.AddComponent<Text>();
		dd.SelectedInput = new GameObject("Input").AddComponent<InputField>();
		dd.OnItemSelected = new UnityEngine.Events.UnityEvent();
		// SelectedContent and SelectedId are read when the event fires, so they must already hold
		// the new selection.
		dd.OnItemSelected.AddListener(() => picked.Add(dd.SelectedContent + "#" + dd.SelectedId));
		return dd;
	}

	/// <summary>
	/// Returns the item copies under the grid, inactive ones included, leaving out the template.
	/// </summary>
	static List<ListItemBaseInternal> Items(SWDropDownListBaseInternal dd) =>
		dd.ListItemOriginalObj.transform.parent.GetComponentsInChildren<ListItemBaseInternal>(true).Where(i => i.gameObject != dd.ListItemOriginalObj).ToList();

	[Fact]
	public void TypingFiltersTheListAndClickingAnItemSelectsIt()
	{
		PlayMode.Reset();
		var picked = new List<string>();
		var dd = Make(picked);
		dd.Init(new[] { "Red Hat", "Blue Hat", "Green Shoes" }, "Blue Hat");
		Assert.Equal("Blue Hat", dd.SelectedInput.text);
		// For a string list the id is the index, and Blue Hat is at index 1.
		Assert.Equal(1, dd.SelectedId);

		dd.SelectedInput.text = "hat";
		dd.InputValueOnChanged();
		// "hat" is expected to match regardless of case, hiding Green Shoes while the panel opens.
		Assert.Equal(new[] { "Red Hat", "Blue Hat" }, Items(dd).Where(i => i.gameObject.activeSelf).Select(i => i.ItemText.text));
		Assert.True(dd.ListPanelObj.activeSelf);

		// Clicking Red Hat reports index 0 and closes the panel.
		Items(dd)[0].ItemBtnOnClick();
		Assert.Equal(new[] { "Red Hat#0" }, picked);
		Assert.False(dd.ListPanelObj.activeSelf);
	}

	[Fact]
	public void IdListKeepsIdsAndReInitReplacesTheItems()
	{
		PlayMode.Reset();
		var picked = new List<string>();
		var dd = Make(picked);
		// An initial value that is not in the list gives id -1 and empty input text.
		dd.Init(new[] { "a", "b" }, "missing");
		Assert.Equal(-1, dd.SelectedId);
		Assert.Equal("", dd.SelectedInput.text);

		// Dictionary keys are kept as ids, so clicking Seven below reports 7 rather than 0.
		dd.Init(new Dictionary<int, string> { { 7, "Seven" }, { 9, "Nine" } }, 9);
		PlayMode.Frame();
		// After a frame only the two new items are expected, so a second Init replaces the earlier
		// items rather than adding to them.
		Assert.Equal(new[] { "Seven", "Nine" }, Items(dd).Select(i => i.ItemText.text));
		Assert.Equal("Nine", dd.SelectedContent);
		Items(dd)[0].ItemBtnOnClick();
		Assert.Equal(new[] { "Seven#7" }, picked);
	}
}
