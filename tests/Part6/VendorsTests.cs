/*
 * Builds vendor components on fresh GameObjects and runs frames until each has a
 * ClickableBaseInternal the test did not add, then invokes clicks. The ATM and the shop stall open
 * the payment and shop windows. The inventory vendors label their items' names and prices and open
 * the in-world shop. The animation vendor buys by gold through the confirm window. The vendor
 * console's animator flag "Open" follows how far the registered player stands from it.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The region's vendors, each started by the click its Start wires: the ATM, the shop stall, the inventory vendors,
// the animation vendor; and the vendor console that opens its lid when the avatar comes near.
[Collection("PlayMode")]
public class VendorsTests
{
	/// <summary>
	/// Names the object after the vendor type and runs two frames, so the ClickableBaseInternal
	/// that callers read is in place when the vendor is returned.
	/// </summary>
	static T Vendor<T>() where T : Component
	{
		var vendor = new GameObject(typeof(T).Name).AddComponent<T>();
		PlayMode.Run(2);
		return vendor;
	}

	[Fact]
	public void AtmAndStallClicksOpenPaymentAndShop()
	{
		UIHost.LogIn();
		Vendor<ATMBaseInternal>().GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.True(UIManager.PaymentWin.gameObject.activeSelf);
		Vendor<CustomisableItemShopBaseInternal>().GetComponent<ClickableBaseInternal>().InvokeClick();
		// The shop window is checked only after 30 frames, while the payment window is checked
		// right after its click.
		PlayMode.Run(30);
		Assert.True(UIManager.ShopWin.gameObject.activeSelf);
	}

	[Fact]
	public void InventoryVendorsShowPricesAndOpenTheInworldShop()
	{
		UIHost.LogIn();
		var one = new GameObject("one").AddComponent<InventoryVendorBaseInternal>();
		one.GameItemID = 42;
		one.LabelText = new GameObject("label").AddComponent<Text>();
		one.PreviewTransform = one.transform;
		var two = new GameObject("two").AddComponent<InventoryVendorBaseInternal>();
		two.GameItemID = 4621;
		two.LabelText = new GameObject("label").AddComponent<Text>();
		two.MiosLabel = new GameObject("mios").AddComponent<Text>();
		two.GoldLabel = new GameObject("gold").AddComponent<Text>();
		// Name stays null until a vendor has loaded its item, so the test waits for both vendors
		// before it reads their labels.
		PlayMode.RunUntil(() => one.Name != null && two.Name != null, 300);
		// Vendor one has only LabelText, so its name and price share that text; vendor two has
		// separate Mios and gold labels holding "30" and "3".
		Assert.StartsWith("Red Shirt\n", one.LabelText.text);
		Assert.Contains("20", one.LabelText.text);
		Assert.Equal(new[] { "Wave Dance", "30", "3" }, new[] { two.LabelText.text, two.MiosLabel.text, two.GoldLabel.text });
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		CameraManager.ResetCamera();
		// Builds the in-world shop prefab's parts path by path, creating each missing level. Each
		// leaf gets a Text, an SWButtonBaseInternal or a RawImage, depending on how the path ends.
		// For example, "Exhibit/RightButton" creates Exhibit and then RightButton, and RightButton
		// gets an SWButtonBaseInternal.
		foreach (string path in new[] { "Exhibit/Image", "Brandname/BrandIcon", "Productname/Text", "Producttype/Text", "Productdecribe/Text", "Brandname/Text", "MiosButton/Text", "GoldButton/Text", "Exhibit/RightButton", "Exhibit/LeftButton", "CloseButton" })
		{
			Transform parent = UIManager.Instance.InworldShopWinPrefab.transform;   // the prefab's named parts
			foreach (string name in path.Split('/'))
				parent = parent.Find(name) ?? new GameObject(name, typeof(RectTransform)).transform.SetParentAndGet(parent);
			parent.gameObject.AddComponent(path.EndsWith("Text") ? typeof(Text) : path.EndsWith("Button") ? typeof(SWButtonBaseInternal) : typeof(RawImage));
		}
		// MiosButton and GoldButton only appear as parents of their Text leaves, so they get their
		// UnityEngine.UI Button here.
		foreach (string name in new[] { "MiosButton", "GoldButton" }) UIManager.Instance.InworldShopWinPrefab.transform.Find(name).gameObject.AddComponent<Button>();
		one.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.True(UIManager.InworldShopWin.gameObject.activeSelf);
		UIManager.InworldShopWin.gameObject.SetActive(false);
		two.GetComponent<ClickableBaseInternal>().InvokeClick();   // no preview model: the shop opens all the same
		Assert.True(UIManager.InworldShopWin.gameObject.activeSelf);
	}

	[Fact]
	public void AnimationVendorPreviewsThenBuysByGold()
	{
		UIHost.LogIn();
		bool done = false;
		// Logging in again switches the session to giver6 after the UI was built for tester.
		Session.LoginLastVisited(() => done = true, e => done = true, "giver6", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		var vendor = new GameObject("vendor").AddComponent<AnimationVendorBaseInternal>();
		vendor.ItemID = 4621;
		vendor.Mannequin = new GameObject("mannequin");
		vendor.BuyClickable = new GameObject("buy");
		new GameObject("button", typeof(Button)).transform.SetParent(vendor.transform);
		PlayMode.Run(2);
		vendor.GetComponent<ClickableBaseInternal>().InvokeClick();
		PlayMode.Run(30);
		vendor.BuyClickable.GetComponent<ClickableBaseInternal>().InvokeClick();
		// The confirm text must end with the gold price 3, the same price the inventory vendor
		// test shows for item 4621.
		Assert.EndsWith("for 3", ConfirmWinBaseInternal.Instance.ContentText.text);
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		PlayMode.RunUntil(() => Session.Inventory.Exists(i => i.Name == "Wave Dance"), 300);
		Assert.Contains(Session.Inventory, i => i.Name == "Wave Dance");
	}

	[Fact]
	public void ConsoleLidOpensWhileTheAvatarIsNear()
	{
		UIHost.LogIn();
		var player = new GameObject("PlayerChar");
		player.AddComponent<AvatarComponentBaseInternal>().AvatarID = Session.AvatarID;
		WorldManager.RegisterPlayer(player);
		// At 10 units the lid stays shut, at 3 it opens, and at (0, 0, 6), 6 units away, it shuts
		// again, so the open distance lies between 3 and 6.
		player.transform.position = new Vector3(10, 0, 0);
		var console = new GameObject("console", typeof(Animator)).AddComponent<AnimatedVendorConsoleBaseInternal>();
		Animator lid = console.GetComponent<Animator>();
		PlayMode.Run(2);
		Assert.False(lid.GetBool("Open"));
		player.transform.position = new Vector3(3, 0, 0);
		PlayMode.Run(1);
		Assert.True(lid.GetBool("Open"));
		player.transform.position = new Vector3(0, 0, 6);
		PlayMode.Run(1);
		Assert.False(lid.GetBool("Open"));
	}
}

/// <summary>
/// Extension that parents a transform and returns it, so a new part can be created and attached
/// inside the ?? of the prefab path builder.
/// </summary>
static class TransformHost
{
	public static Transform SetParentAndGet(this Transform t, Transform parent) { t.SetParent(parent); return t; }
}
