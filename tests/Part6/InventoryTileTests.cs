using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The inventory window opened from the HUD: a tile's click (no action of its own) opens the window's item menu on
// that tile's item, with its name and tooltip from the item.
[Collection("PlayMode")]
public class InventoryTileTests
{
	[Fact]
	public void TileClickOpensTheItemMenuOnItsItem()
	{
		Host.Login();
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, "giver6", "secret", "lastvisited");   // an inventory no other test changes
		PlayMode.RunUntil(() => done, 300);
		// The window prefab is built with its three templates: the tile and the category and
		// sub-category rows.
		UIBlank.Window<InventoryWinBaseInternal>("InventoryWinPrefab", ("OriginalInventoryObj", typeof(InventoryItemBaseInternal)),
			("OriginalCategoryObj", typeof(CategoryItemBaseInternal)), ("OriginalSubCategoryObj", typeof(CategoryItemBaseInternal)));
		InventoryWinBaseInternal win = UIManager.InventoryWin;
		// The Use button gets a Text child so its label can be checked.
		new GameObject("label", typeof(Text)).transform.SetParent(win.ItemPopMenu.UseBtn.transform);
		win.Show("", null, 0, "");
		win.RefreshBtnOnClick();
		// Refresh disables its button while loading; it is enabled again once the inventory has
		// arrived.
		PlayMode.RunUntil(() => win.RefreshBtn.interactable, 300);
		foreach (string category in new[] { "Clothes", "Regions" })
		{
			win.SelectCategory(category);
			// The first visible tile; tiles of other categories are not active.
			InventoryItemBaseInternal tile = Object.FindObjectsOfType<InventoryItemBaseInternal>().First(i => i.gameObject.activeInHierarchy);
			Assert.Contains(tile.ItemInfo.Name, tile.ItemBtn.ToolTipText);
			// Closed first, so the check below proves the click opened it.
			win.ItemPopMenu.Hide();
			tile.ItemOnClick();
			Assert.True(win.ItemPopMenu.gameObject.activeSelf);
			// Use is enabled only for a usable item.
			Assert.Equal(tile.ItemInfo.Usable, win.ItemPopMenu.UseBtn.interactable);
			Assert.Equal("Use", win.ItemPopMenu.UseBtn.GetComponentInChildren<Text>().text);
			// The window stays open under the menu.
			Assert.True(win.gameObject.activeSelf);
		}
	}
}
