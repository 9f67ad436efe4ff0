/*
 * Two tests drive ModularVendorBaseInternal in each of its modes after a UIHost log-in. The first
 * lets a single-item vendor and a catalogue vendor start in the scene, then checks the sign texts
 * and the shop search that a click produces. The second calls OpenVendor on a vendor whose object
 * never became active. Both read the shop through UIManager.ShopWin, whose SearchInput text
 * carries the filter: "brand:" plus the brand for a catalogue, "ids:" plus the product id for an
 * item.
 */
using SpaceUnityLib;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Modular vendors placed in a region: a single-item vendor fills its signs from the store's data; a catalogue vendor's click opens the filtered shop.
[Collection("PlayMode")]
public class ModularVendorTests
{
	/// <summary>
	/// Each call makes its own GameObject and Text, so every sign field starts with an unwritten
	/// label that the wait below can test.
	/// </summary>
	static Text Label() => new GameObject("Label").AddComponent<Text>();

	[Fact]
	public void SingleItemVendorShowsTheItemAndCatalogueVendorOpensTheFilteredShop()
	{
		UIHost.LogIn();
		var lamp = new GameObject("Lamp Vendor").AddComponent<ModularVendorBaseInternal>();
		lamp.VendorMode = VendorMode.SingleItem;
		lamp.SingleItem = new VendorSingleItemData { ProductID = 4711, InworldPreview = new VendorInworldPreview(),
			UIFields = new VendorItemDescription { Name = Label(), BrandName = Label(), AverageRating = Label(), TotalRatingBuyers = Label() },
			Silver = new VendorPriceSettings { TextField = Label() }, Gold = new VendorPriceSettings { TextField = Label() } };
		var shop = new GameObject("Lumo Catalogue").AddComponent<ModularVendorBaseInternal>();
		shop.VendorMode = VendorMode.Catalogue;
		shop.Catalogue = new VendorCatalogueData { FilterByBrand = true, Brand = "Lumo" };
		// Polls frames until the vendor writes the product name, capped at 600. The result of
		// RunUntil is not checked, so a timeout shows up as the Name assertion failing.
		PlayMode.RunUntil(() => lamp.SingleItem.UIFields.Name.text != "", 600);
		Assert.Equal("Vendor Lamp", lamp.SingleItem.UIFields.Name.text);
		Assert.Equal("Lumo", lamp.SingleItem.UIFields.BrandName.text);
		// The expected rating is formatted with F1 in the running culture, so 0 gives "0.0" or
		// "0,0" to match what the vendor writes.
		Assert.Equal(0.0f.ToString("F1"), lamp.SingleItem.UIFields.AverageRating.text);
		Assert.Equal("0 ratings", lamp.SingleItem.UIFields.TotalRatingBuyers.text);
		Assert.Equal("-", lamp.SingleItem.Gold.TextField.text);

		// The test never adds ClickableBaseInternal, so the vendor object must already carry it or
		// GetComponent returns null here.
		shop.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.True(UIManager.ShopWin.gameObject.activeSelf);
		// Contains, not Equal: the search text may hold more than the brand filter.
		Assert.Contains("brand:Lumo", UIManager.ShopWin.SearchInput.text);
	}

	[Fact]
	public void SingleItemVendorClickedBeforeTheStoreAnswersOpensTheShopOnTheProduct()
	{
		UIHost.LogIn();
		var go = new GameObject("Lamp Vendor");
		go.SetActive(false);   // not started: the store's details have not come
		var lamp = go.AddComponent<ModularVendorBaseInternal>();
		lamp.VendorMode = VendorMode.SingleItem;
		lamp.SingleItem = new VendorSingleItemData { ProductID = 4711, InworldPreview = new VendorInworldPreview() };
		// No frame runs after this call, so the shop must open on the product id at once, without
		// the store's details.
		lamp.OpenVendor();
		Assert.True(UIManager.ShopWin.gameObject.activeSelf);
		Assert.Contains("ids:4711", UIManager.ShopWin.SearchInput.text);
	}
}
