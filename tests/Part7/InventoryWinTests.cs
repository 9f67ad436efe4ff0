/*
 * Both tests build the inventory window as a blank prefab and drive it through its handlers. Each
 * waits for the refresh button to turn interactable again as the sign that a server refresh has
 * finished. The first test opens the inventory from the mail window's attach button, so a picked
 * tile goes back to the mail window. The second checks that a search filter survives a later
 * refresh.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The inventory window in picker mode from the mail window: refresh from the server, pick an item, send it with a price;
// the item leaves the sender's inventory.
[Collection("PlayMode")]
public class InventoryWinTests
{
	[Fact]
	public void PickedItemIsMailedWithAPriceAndLeavesTheInventory()
	{
		Host.Login();
		// The mail window must exist first, because its attach button opens the inventory in
		// picker mode.
		UIBlank.Window<MailWinBaseInternal>("MailWinPrefab", ("OriginalMailItemObj", typeof(MailItemBaseInternal)), ("ListItemOriginalObj", typeof(ListItemBaseInternal)));
		UIBlank.Window<InventoryWinBaseInternal>("InventoryWinPrefab", ("OriginalInventoryObj", typeof(InventoryItemBaseInternal)),
			("OriginalCategoryObj", typeof(CategoryItemBaseInternal)), ("OriginalSubCategoryObj", typeof(CategoryItemBaseInternal)));
		UIManager.MailWin.ShowSendMail(1002);
		PlayMode.RunUntil(() => UIManager.MailWin.FriendsDropDown.SelectedId > 0, 300);   // the friend list is in
		UIManager.MailWin.AttachBtnOnClick();
		UIManager.InventoryWin.RefreshBtnOnClick();
		PlayMode.RunUntil(() => UIManager.InventoryWin.RefreshBtn.interactable, 300);
		UIManager.InventoryWin.SelectCategory("Gifts");
		// Single also asserts that exactly one tile is active in the Gifts category.
		InventoryItemBaseInternal seal = Object.FindObjectsOfType<InventoryItemBaseInternal>().Single(i => i.gameObject.activeInHierarchy);
		Assert.Equal("Letter Seal", seal.ItemInfo.Name);
		seal.ItemOnClick();
		// Picking a tile closes the inventory window and names the item as the mail's attachment.
		Assert.False(UIManager.InventoryWin.gameObject.activeSelf);
		Assert.Equal("Letter Seal", UIManager.MailWin.AttachmentNameTxt.text);

		UIManager.MailWin.ContentInput.text = "A seal for you";
		UIManager.MailWin.PriceInput.text = "10";
		UIManager.MailWin.MiosToggle.isOn = true;
		UIManager.MailWin.SendBtnOnClick();
		PlayMode.RunUntil(() => UIManager.MailWin.InboxPanelObj.activeSelf, 300);
		// The inventory is fetched again from the server rather than read from the window, so the
		// assertion sees the server's state after the send.
		bool refreshed = false;
		Session.Inventory.Refresh(() => refreshed = true);
		PlayMode.RunUntil(() => refreshed, 300);
		Assert.DoesNotContain(Session.Inventory, i => i.Name == "Letter Seal");
	}

	[Fact]
	public void FreeWordInTheSearchBoxFiltersTheRowsAndStaysOnRefresh()
	{
		Host.Login();
		UIBlank.Window<InventoryWinBaseInternal>("InventoryWinPrefab", ("OriginalInventoryObj", typeof(InventoryItemBaseInternal)),
			("OriginalCategoryObj", typeof(CategoryItemBaseInternal)), ("OriginalSubCategoryObj", typeof(CategoryItemBaseInternal)));
		var win = UIManager.InventoryWin;
		win.Show();
		// The helper clicks refresh, waits for it to finish and returns the names of the active
		// tiles.
		string[] Refreshed()
		{
			win.RefreshBtnOnClick();
			PlayMode.RunUntil(() => win.RefreshBtn.interactable, 300);
			return Object.FindObjectsOfType<InventoryItemBaseInternal>().Where(i => i.gameObject.activeInHierarchy).Select(i => i.ItemInfo.Name).ToArray();
		}
		// The first refresh loads the categories and items, so that SelectCategory and the search
		// have data to work on.
		Refreshed();
		win.SelectCategory("Clothes");
		win.SearchInput.text = "Jeans";
		win.SearchOnSubmit();
		// The filter was applied before this refresh, so a single row afterwards shows the filter
		// still holds.
		Assert.Equal(new[] { "Blue Jeans" }, Refreshed());
	}
}
