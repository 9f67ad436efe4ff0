/*
 * Builds the confirm window the way the UI scene holds it, then checks that UIManager.OpenPopup
 * uses that window and that OK and Cancel each run only their own handler. The priced Show
 * overload must reveal the item background and start the price text with 25.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class ConfirmWinTests
{
	// The confirm box as the UI scene holds it: the component and a child for each Text/Image it references.
	static ConfirmWinBaseInternal SceneWindow()
	{
		var go = new GameObject("ConfirmWin");
		go.SetActive(false);
		var win = go.AddComponent<ConfirmWinBaseInternal>();
		// Each public instance field gets a child holding a component of the field's type, so
		// every Text and Image reference is filled without listing them.
		foreach (FieldInfo f in typeof(ConfirmWinBaseInternal).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var child = new GameObject(f.Name);
			child.transform.SetParent(go.transform);
			f.SetValue(win, child.AddComponent(f.FieldType));
		}
		// Activating the object once lets Unity run the component's Awake and OnEnable, and the
		// window is then hidden again so it starts closed like the scene's copy.
		go.SetActive(true);
		go.SetActive(false);
		return win;
	}

	[Fact]
	public void PopupWithACancelOpensTheConfirmBoxAndOkRunsOnlyTheOkHandler()
	{
		PlayMode.Reset();
		var win = SceneWindow();
		bool ok = false, cancel = false;
		UIManager.OpenPopup("Leave the room?", "Yes", () => ok = true, "No", () => cancel = true);
		Assert.Same(win, ConfirmWinBaseInternal.Instance);
		Assert.True(win.gameObject.activeSelf);
		Assert.Equal("Leave the room?", win.ContentText.text);
		Assert.Equal("No", win.CancelBtnText.text);
		win.OKBtn_OnClick();
		Assert.True(ok);
		Assert.False(cancel);
		// Pressing OK must also close the window.
		Assert.False(win.gameObject.activeSelf);
	}

	[Fact]
	public void PricedConfirmShowsTheCreditPriceAndCancelRunsTheCancelHandler()
	{
		PlayMode.Reset();
		var win = SceneWindow();
		bool cancel = false;
		ConfirmWinBaseInternal.Instance.Show(() => { }, () => cancel = true, "Buy", "Buy the hat?", "", "", "Hat", 0, 25);
		Assert.True(win.ItemBackgroundImage.gameObject.activeSelf);
		Assert.StartsWith("25 ", win.PriceValueText.text);
		win.CancelBtn_OnClick();
		Assert.True(cancel);
	}
}
