using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A category button of the inventory window: a click selects its category (the window lists only its items) and the
// button stays pressed.
[Collection("PlayMode")]
public class CategoryItemTests
{
	[Fact]
	public void CategoryButtonsFilterTheInventoryList()
	{
		Host.Login();
		UIBlank.Window<InventoryWinBaseInternal>("InventoryWinPrefab", ("OriginalInventoryObj", typeof(InventoryItemBaseInternal)),
			("OriginalCategoryObj", typeof(CategoryItemBaseInternal)), ("OriginalSubCategoryObj", typeof(CategoryItemBaseInternal)));
		var win = UIManager.InventoryWin;
		win.OriginalCategoryObj.GetComponent<CategoryItemBaseInternal>().ItemToggle = null;   // a category is a plain button
		// Refresh loads the inventory from the server; the button turns interactable again when
		// the load ends.
		win.RefreshBtnOnClick();
		PlayMode.RunUntil(() => win.RefreshBtn.interactable, 300);
		win.Show();
		var categories = new[] { "Clothes", "Keys", "Gifts" }.Where(win.CategoryDict.ContainsKey).Select(c => win.CategoryDict[c]).ToList();
		// At least two categories are present, so each click must also hide the items the previous
		// one showed.
		Assert.True(categories.Count > 1);

		foreach (var category in categories)
		{
			category.ButtonOnClick();
			var shown = Object.FindObjectsOfType<InventoryItemBaseInternal>().Where(i => i.gameObject.activeInHierarchy).Select(i => i.ItemInfo.Name);
			Assert.Equal(Session.Inventory.Where(i => i.Category == category.CategoryStr).Select(i => i.Name).OrderBy(n => n), shown.OrderBy(n => n));
			Assert.False(category.ItemButton.interactable);
		}
	}
}
