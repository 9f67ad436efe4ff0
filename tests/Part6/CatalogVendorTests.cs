using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// A catalog vendor in the region: its click opens the shop on its brand and category.
[Collection("PlayMode")]
public class CatalogVendorTests
{
	[Fact]
	public void ClickOpensTheShopOnTheBrand()
	{
		UIHost.LogIn();
		var vendor = new GameObject("vendor").AddComponent<CatalogVendorBaseInternal>();
		vendor.Brand = "Stand-in";
		vendor.Category = Constants.Type.Clothes;
		// Parented before any frame runs, so the button is under the vendor when it first starts.
		new GameObject("button", typeof(Button)).transform.SetParent(vendor.transform);
		PlayMode.Run(2);
		// The tooltip is built from Brand as "Browse {Brand}'s items".
		Assert.Equal("Browse Stand-in's items", vendor.GetComponent<ClickableBaseInternal>().Tooltip);
		vendor.GetComponent<ClickableBaseInternal>().InvokeClick();
		// The shop window opens over several frames, so thirty are run before the check.
		PlayMode.Run(30);
		Assert.True(UIManager.ShopWin.gameObject.activeSelf);
	}
}
