/*
 * Drives the auction window through three list states: it opens on the user's own bids, the
 * all-auctions button reloads every auction from the server, and a search then narrows the shown
 * rows.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class AuctionWinTests
{
	[Fact]
	public void OpensOnMyBidsThenListsAllAuctionsAndFiltersBySearch()
	{
		Host.Login();
		var prefab = Part2Ui.Root("AuctionWinPrefab", typeof(AuctionWinBaseInternal));
		var row = Part2Ui.Prefab(typeof(AuctionItemBaseInternal));
		row.transform.SetParent(prefab.transform);
		prefab.GetComponent<AuctionWinBaseInternal>().OriginalAuctionItemObj = row;
		var win = UIManager.AuctionWin;
		// Inactive rows are left out, so only the rows the window currently shows are compared.
		string[] Rows() => win.GetComponentsInChildren<AuctionItemBaseInternal>().Where(r => r.gameObject.activeSelf).Select(r => r.ItemNameTxt.text).ToArray();

		win.Show();
		PlayMode.RunUntil(() => Rows().Length > 0, 300);
		Assert.Equal(new[] { "Green Hat" }, Rows());

		win.AllAuctionsBtn.onClick.AddListener(win.AllAuctionsBtnOnClick);
		win.AllAuctionsBtn.onClick.Invoke();
		PlayMode.RunUntil(() => Rows().Length >= 3, 300);
		Assert.Equal(new[] { "Red Hat", "Blue Sofa", "Green Hat" }, Rows().Take(3));   // other tests may add auctions after these

		win.SearchInput.text = "furn";
		win.SearchBtnOnClick();
		// No wait follows the search, so the filter is expected to apply at once to the rows
		// already loaded.
		Assert.Equal(new[] { "Blue Sofa" }, Rows());
	}
}
