/*
 * Open logs into the UI host and gives the shop window five sort buttons plus its row and category
 * templates under their content rects. It sets the inventory area to 300 wide, opens the shop from
 * the main UI and waits for rows. Rows lists the row components under the inventory content while
 * leaving the template out. Each test calls Open again, then drives the sorts, the brand button,
 * the search box, add gold, picker mode or a vendor.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The shop window opened from the main UI's shop button: its sorts, a row's brand click, "add gold" and the shop as an item picker.
[Collection("PlayMode")]
public class ShopWinTests
{
	// The scene's part: the window's five sort buttons, its row and category templates and a grid of 3 columns of 100.
	internal static ShopWinBaseInternal Open()
	{
		UIHost.LogIn();
		var shop = UIManager.ShopWin;
		// Each sort button is a separate instantiated copy, so the five keep their own icon and
		// background state.
		shop.SortItems = Enumerable.Range(0, 5).Select(i => UnityEngine.Object.Instantiate(UIHost.Make(typeof(SortItemBaseInternal))).GetComponent<SortItemBaseInternal>()).ToList();
		(shop.OriginalInventoryObj = UIHost.Make(typeof(ShopInventoryItemBaseInternal))).transform.SetParent(shop.InventoryContentRect);
		(shop.OriginalCategoryObj = UIHost.Make(typeof(CategoryItemBaseInternal))).transform.SetParent(shop.CategoryContentRect);
		shop.InventoryContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300);
		UIManager.MainUI.ShopBtnOnClick();
		PlayMode.RunUntil(() => Rows(shop).Length > 0, 600);
		return shop;
	}

	internal static ShopInventoryItemBaseInternal[] Rows(ShopWinBaseInternal shop) =>
		shop.InventoryContentRect.GetComponentsInChildren<ShopInventoryItemBaseInternal>().Where(r => r.gameObject != shop.OriginalInventoryObj).ToArray();

	[Fact]
	public void EachSortOrdersTheRowsDownThenUp()
	{
		var shop = Open();
		Func<int, int> priced = p => p >= 0 ? p : int.MaxValue;   // no price sorts as the dearest
		var sorts = new (Action<int> click, Func<PlayerInventoryItem, int> key)[] { (shop.SortByDefault, i => i.DefaultOrder), (shop.SortByReleaseDate, i => i.ItemID),
			(shop.SortByRateScore, i => i.RateScore), (shop.SortByMios, i => priced(i.MiosPrice)), (shop.SortByGold, i => priced(i.GoldPrice)) };
		for (int s = 0; s < sorts.Length; s++)
			foreach (bool up in new[] { false, true })
			{
				// Each sort is clicked twice, with its index matching its SortItems entry. The
				// first click orders descending and the second flips it to ascending.
				sorts[s].click(s);
				var keys = Rows(shop).Select(r => sorts[s].key(r.ItemInfo)).ToList();
				Assert.Equal(up ? keys.OrderBy(k => k) : keys.OrderByDescending(k => k), keys);
				// Requiring more than one distinct key stops the order check from passing on
				// all-equal values.
				Assert.True(keys.Distinct().Count() > 1);
				Assert.Equal((up, !up), (shop.SortItems[s].UpIcon.gameObject.activeSelf, shop.SortItems[s].DownIcon.gameObject.activeSelf));
				// Only the active sort shows its background, and its up or down icon follows the
				// direction.
				Assert.Equal(1, shop.SortItems.Count(i => i.BackgroundImg.enabled));
			}
		// Seven rows remain, so sorting hides none of them.
		Assert.Equal(7, Rows(shop).Length);
	}

	[Fact]
	public void BrandClickShowsOnlyThatBrandsItemsInRowsOfThree()
	{
		var shop = Open();
		Rows(shop).First(r => r.ItemInfo.Brand == "Lumo").BrandBtnOnClick();
		Assert.Equal(new[] { "Vendor Lamp" }, Rows(shop).Where(r => r.gameObject.activeSelf).Select(r => r.ItemInfo.Name));
		// One item fills one row of the three-wide grid, giving a height of 100.
		Assert.Equal(100, shop.InventoryContentRect.rect.height);
		Assert.True(shop.CleanBtn.gameObject.activeSelf);
		// The brand filter is cleared before the next brand click, so the second brand's rows are
		// not limited by the first.
		shop.CleanBtnOnClicked();
		Rows(shop).First(r => r.ItemInfo.Brand == "Stand-in").BrandBtnOnClick();
		Assert.Equal(6, Rows(shop).Count(r => r.gameObject.activeSelf && r.ItemInfo.Brand == "Stand-in"));
		Assert.Equal(200, shop.InventoryContentRect.rect.height);   // 6 items: two full rows
	}

	[Fact]
	public void FreeWordInTheSearchBoxFiltersTheRows()
	{
		var shop = Open();
		shop.SearchInput.text = "dusk";   // in the lantern's description only
		shop.SearchValueOnChanged();
		Assert.Equal(new[] { "Paper Lantern" }, Rows(shop).Where(r => r.gameObject.activeSelf).Select(r => r.ItemInfo.Name));
	}

	[Fact]
	public void AddGoldOpensThePaymentWindowAndAPickerHandsOnTheItem()
	{
		var shop = Open();
		shop.AddGoldBtnOnClick();
		Assert.True(UIManager.PaymentWin.gameObject.activeSelf);

		var row = Rows(shop)[0];
		shop.ItemOnClick(row.ItemInfo);   // not a picker: the window stays
		Assert.True(shop.gameObject.activeSelf);
		shop.Hide();
		PlayerInventoryItem picked = null;
		// Show with a type and a callback turns the window into a picker. The next item click
		// hands the item to the callback, hides the shop and leaves the main UI showing.
		shop.Show(Constants.Type.Clothes, item => picked = item);
		shop.ItemOnClick(row.ItemInfo);
		Assert.Same(row.ItemInfo, picked);
		Assert.False(shop.gameObject.activeSelf);
		Assert.True(UIManager.MainUI.gameObject.activeSelf);
	}

	// A single-item vendor's "show in shop": the shop lists that item only.
	[Fact]
	public void VendorsShowInShopListsThatItemOnly()
	{
		var shop = Open();
		var vendor = new GameObject("Lamp Vendor").AddComponent<ModularVendorBaseInternal>();
		vendor.SingleItem = new VendorSingleItemData { ProductID = 4711, InworldPreview = new VendorInworldPreview(), UIFields = new VendorItemDescription(),
			Silver = new VendorPriceSettings { TextField = UIBlank.Build<UnityEngine.UI.Text>() }, Gold = new VendorPriceSettings { TextField = UIBlank.Build<UnityEngine.UI.Text>() } };
		// The test waits for the vendor's gold text to read "-" before clicking, so the click
		// comes after the vendor has filled in its price fields.
		PlayMode.RunUntil(() => vendor.SingleItem.Gold.TextField.text == "-", 600);
		vendor.GetComponent<ClickableBaseInternal>().InvokeClick();
		// Product 4711 is listed as Vendor Lamp, the only row left active.
		Assert.Equal(new[] { "Vendor Lamp" }, Rows(shop).Where(r => r.gameObject.activeSelf).Select(r => r.ItemInfo.Name));
	}
}
