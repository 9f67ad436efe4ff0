using System.Linq;
using App;
using UnityEngine.StandIn;
using Xunit;

// The auction window's "add" button opens the add-auction window; an item attached from the inventory picker is put
// up for auction at a checked minimum price, and the server lists it among the seller's auctions.
[Collection("PlayMode")]
public class AddAuctionTests
{
	[Fact]
	public void AttachedItemIsPostedAtTheMinimumPriceAndListed()
	{
		UIHost.LogIn();
		bool done = false;
		// Either outcome ends the wait; the asserts below fail if the login did not take.
		Session.LoginLastVisited(() => done = true, e => done = true, "seller6", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		AuctionWinBaseInternal auctions = UIManager.AuctionWin;
		auctions.AddAuctionBtnOnClick();
		AddAuctionWinBaseInternal win = auctions.AddAuctionWin;
		Assert.True(win.gameObject.activeSelf);

		win.AttachBtnOnClick();
		UIManager.InventoryWin.RefreshBtnOnClick();
		PlayMode.RunUntil(() => Session.Inventory.Any(i => i.PlayerItemID == 1651), 600);
		UIManager.InventoryWin.ItemOnClick(Session.Inventory.First(i => i.PlayerItemID == 1651));
		Assert.Equal("Garden Gnome", win.AttachmentNameTxt.text);
		win.MiosToggle.isOn = true;
		win.PriceInput.text = "99";
		win.AddAuctionBtnOnClick();
		Assert.NotEqual("", win.ErrorInfoTxt.text);   // below the 100 Mios minimum

		win.PriceInput.text = "150";
		win.AddAuctionBtnOnClick();
		// The window hides once the auction is posted.
		PlayMode.RunUntil(() => !win.gameObject.activeSelf, 600);
		AuctionList mine = null;
		// Fetched from the server, so the listing is checked apart from the window's own state.
		AppBootstrap.GetAuctionList(l => mine = l, "myauctions", "", 0, 0);
		PlayMode.RunUntil(() => mine != null, 600);
		// Single: this is the seller's only auction.
		Assert.Equal(("Garden Gnome", 150), (mine.AuctionInfos.Single().Name, mine.AuctionInfos.Single().Mios));
	}
}
