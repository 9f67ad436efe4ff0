/*
 * The test logs in a second account that owns its own items, then builds the inventory window and
 * a confirm window. Notices are taken from the Unity log by their "Notice (" prefix, so the
 * server's success and refusal can be asserted as text. Rating and deleting both start from a tile
 * click, which opens the item menu.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The inventory's item menu: Rate opens the stars (5 preset), OK sends the chosen score (a second rating of the same item
// shows the server's refusal); Delete asks to confirm, then the item leaves the server's and the window's inventory.
[Collection("PlayMode")]
public class ItemPopMenuTests
{
	[Fact]
	public void RateThenRateAgainAndDeleteAfterConfirming()
	{
		Host.Login();
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, "rater7", "secret", "lastvisited");   // items of its own
		PlayMode.RunUntil(() => done, 300);
		UIBlank.Window<InventoryWinBaseInternal>("InventoryWinPrefab", ("OriginalInventoryObj", typeof(InventoryItemBaseInternal)),
			("OriginalCategoryObj", typeof(CategoryItemBaseInternal)), ("OriginalSubCategoryObj", typeof(CategoryItemBaseInternal)));
		var confirm = UIBlank.Build<ConfirmWinBaseInternal>();
		InventoryWinBaseInternal win = UIManager.InventoryWin;
		// Gives UseBtn a Text child, which the blank build does not create.
		new GameObject("label", typeof(Text)).transform.SetParent(win.ItemPopMenu.UseBtn.transform);
		win.Show("", null, 0, "");
		win.RefreshBtnOnClick();
		PlayMode.RunUntil(() => win.RefreshBtn.interactable, 300);
		win.SelectCategory("Clothes");
		InventoryItemBaseInternal Tile(string name) => Object.FindObjectsOfType<InventoryItemBaseInternal>().First(i => i.gameObject.activeInHierarchy && i.ItemInfo.Name == name);
		var notices = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("Notice (")) notices.Add(text); };
		// The handler is removed in finally, so later tests in the collection are not fed into
		// this list.
		Application.logMessageReceived += log;
		try
		{
			ItemPopMenuBaseInternal menu = win.ItemPopMenu;
			// The same tile gets the same score twice. Waiting for notices.Count > i means the
			// first pass waits for one notice and the second pass for two.
			for (int i = 0; i < 2; i++)
			{
				Tile("Painted Tee").ItemOnClick();
				menu.RateBtnOnClick();
				Assert.True(menu.RatingPanelObj.activeSelf && menu.DefaultRatingToggle.isOn);
				menu.Toggle3OnClick();
				menu.RatingOKBtnOnClick();
				PlayMode.RunUntil(() => notices.Count > i, 300);
			}
			Assert.Equal(new[] { "Notice (Info): GeneralInfo - InventoryRateSuccess", "Notice (Info): GeneralInfo - You can't rate this item again." }, notices);

			Tile("Old Scarf").ItemOnClick();
			menu.DeleteBtnOnClick();
			Assert.True(confirm.gameObject.activeSelf);
			confirm.OKBtn_OnClick();
			// The wait reads Session.Inventory, so the deletion is confirmed on the session's copy
			// and not just by a hidden tile.
			PlayMode.RunUntil(() => Session.Inventory.All(i => i.Name != "Old Scarf"), 300);
			// After the deletion, the account's whole inventory is just the rated tee.
			Assert.Equal(new[] { "Painted Tee" }, Session.Inventory.Select(i => i.Name));
		}
		finally { Application.logMessageReceived -= log; }
	}
}
