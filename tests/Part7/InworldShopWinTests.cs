/*
 * The shop window prefab is built by hand from a list of child paths, each leaf given the
 * component its suffix implies. A vendor then gets a single item with product 42 and an in-world
 * preview. The test waits until the vendor has added its own clickable and written the gold price,
 * then clicks it and checks the product texts in the opened window.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// A single-item vendor with an in-world preview: its click opens the in-world shop on the item it loaded.
[Collection("PlayMode")]
public class InworldShopWinTests
{
	[Fact]
	public void VendorClickShowsTheItemDetails()
	{
		UIHost.LogIn();
		var camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		CameraManager.ResetCamera();
		var prefab = new GameObject("InworldShopWin", typeof(RectTransform));
		// The prefab is kept inactive so that the window component does not wake on the template
		// itself.
		prefab.SetActive(false);
		prefab.AddComponent<InworldShopWinBaseInternal>();
		// Each path is split on '/', and Find reuses a child made by an earlier path. For example,
		// "Exhibit/RightButton" hangs under the Exhibit made for "Exhibit/Image". A leaf ending in
		// Text gets a Text, one ending in Button an SWButtonBaseInternal, and any other a
		// RawImage.
		foreach (var path in new[] { "Exhibit/Image", "Brandname/BrandIcon", "Productname/Text", "Producttype/Text", "Productdecribe/Text", "Brandname/Text", "MiosButton/Text", "GoldButton/Text", "Exhibit/RightButton", "Exhibit/LeftButton", "CloseButton" })
		{
			Transform parent = prefab.transform;
			foreach (var name in path.Split('/'))
			{
				var child = parent.Find(name) ?? new GameObject(name, typeof(RectTransform)).transform;
				child.SetParent(parent);
				parent = child;
			}
			if (path.EndsWith("Text")) parent.gameObject.AddComponent<Text>();
			else if (path.EndsWith("Button")) parent.gameObject.AddComponent<SWButtonBaseInternal>();
			else parent.gameObject.AddComponent<RawImage>();
		}
		// MiosButton and GoldButton are made only as parents of their Text leaves, so they get
		// their Button here.
		prefab.transform.Find("MiosButton").gameObject.AddComponent<Button>();
		prefab.transform.Find("GoldButton").gameObject.AddComponent<Button>();
		UIManager.Instance.InworldShopWinPrefab = prefab;

		var vendor = new GameObject("vendor").AddComponent<ModularVendorBaseInternal>();
		vendor.SingleItem = new VendorSingleItemData { ProductID = 42, UIFields = new VendorItemDescription(), Gold = new VendorPriceSettings { TextField = new GameObject("gold").AddComponent<Text>() }, Silver = new VendorPriceSettings { TextField = new GameObject("mios").AddComponent<Text>() } };
		vendor.SingleItem.InworldPreview = new VendorInworldPreview { UseInworldPreview = true, PreviewGameObject = new GameObject("statue").transform };
		// The vendor adds ClickableBaseInternal itself. The gold text reading "2" shows that the
		// product has loaded.
		PlayMode.RunUntil(() => vendor.GetComponent<ClickableBaseInternal>() != null, 300);
		PlayMode.RunUntil(() => vendor.SingleItem.Gold.TextField.text == "2", 300);
		GUIUtility.keyboardControl = 0;   // no text field has the focus
		vendor.GetComponent<ClickableBaseInternal>().OnClick();
		// Thirty frames let the window open and fill in its texts before it is read.
		PlayMode.Run(30);
		var win = UIManager.InworldShopWin.transform;
		Assert.True(win.gameObject.activeSelf);
		Assert.Equal("Red Shirt", win.Find("Productname/Text").GetComponent<Text>().text);
		Assert.Equal("Clothes", win.Find("Producttype/Text").GetComponent<Text>().text);
	}
}
