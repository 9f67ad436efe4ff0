/*
 * Each test builds its widget on a bare GameObject or from the UI host and drives it through
 * frames, selection or pointer events. It then reads back shared statics such as
 * UIBaseInternal.InputFieldFocused, SWInputFieldBaseInternal.LastActive and the tool tip instance.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using Xunit;

// The overlay's small widgets as a window prefab holds them: a tooltip on a button, input fields that hold back the
// game keys while focused, the UTC clock with its time-zone tip, and a sort column's arrows.
[Collection("PlayMode")]
public class UIWidgetTests
{
	[Fact]
	public void TooltipHandsItsTranslatedTextToItsButtonAndRemovesItself()
	{
		PlayMode.Reset();
		var go = new GameObject("StandUp");
		// The object stays inactive while both components are added, so both are present before
		// either wakes on activation.
		go.SetActive(false);
		var button = go.AddComponent<SWButtonBaseInternal>();
		var tip = go.AddComponent<SWTooltipBaseInternal>();
		tip.Text = "ButtonStandUp";
		go.SetActive(true);
		PlayMode.Frame();
		// The button's text must equal the translation looked up for the key, and the tooltip
		// component is gone after one frame.
		Assert.Equal(Translation.Get("ButtonStandUp"), button.ToolTipText);
		Assert.Null(go.GetComponent<SWTooltipBaseInternal>());
	}

	[Fact]
	public void FocusedInputFieldHoldsBackGameKeysUntilItLosesFocus()
	{
		PlayMode.Reset();
		var events = new GameObject("EventSystem").AddComponent<EventSystem>();
		var search = new GameObject("Search").AddComponent<SWInputFieldBaseInternal>();
		var name = new GameObject("Name").AddComponent<SWInputFieldBaseInternal>();
		// The flag is static, so it is cleared first to keep an earlier test's focus from leaking
		// in.
		UIBaseInternal.InputFieldFocused = false;
		PlayMode.Frame();
		Assert.False(UIBaseInternal.InputFieldFocused);

		events.SetSelectedGameObject(search.gameObject);
		PlayMode.Frame();
		Assert.True(UIBaseInternal.InputFieldFocused);
		Assert.Same(search, SWInputFieldBaseInternal.LastActive);

		events.SetSelectedGameObject(name.gameObject);
		PlayMode.Frame();
		// LastActive follows the most recent selection.
		Assert.Same(name, SWInputFieldBaseInternal.LastActive);
		events.SetSelectedGameObject(null);
		// Two frames after the selection is cleared, the flag is off again.
		PlayMode.Run(2);
		Assert.False(UIBaseInternal.InputFieldFocused);
	}

	[Fact]
	public void ClockShowsUtcAndHoverListsItsTimeZones()
	{
		UIHost.LogIn();
		var clock = new GameObject("Clock").AddComponent<SWTimeFieldBaseInternal>();
		clock.gameObject.AddComponent<RectTransform>();
		clock.ButtonText = new GameObject("Text").AddComponent<Text>();
		clock.TimeZones = new[] { new TimezoneName { Name = "London", TZName1 = "Europe/London" }, new TimezoneName { Name = "Nowhere", TZName1 = "Nowhere/A", TZName2 = "Nowhere/B" } };
		PlayMode.Frame();
		Assert.EndsWith(" UTC", clock.ButtonText.text);
		// The clock reads like 3:07 PM UTC: 12-hour time without seconds.
		Assert.Matches(@"^\d{1,2}:\d\d (AM|PM) UTC$", clock.ButtonText.text);

		clock.OnPointerEnter(new PointerEventData(EventSystem.current));
		var tip = ToolTipBaseInternal.Instance;
		Assert.True(tip.gameObject.activeSelf);
		var lines = tip.TipText.text.Split('\n');
		Assert.StartsWith("London: ", lines[0]);
		// A zone name that cannot be resolved shows ??:??:?? in place of the time, and the lines
		// follow the order of TimeZones.
		Assert.Equal("Nowhere: ??:??:??", lines[1]);
		clock.OnPointerExit(new PointerEventData(EventSystem.current));
		Assert.False(tip.gameObject.activeSelf);
	}

	[Fact]
	public void SortColumnShowsOneArrowOrNone()
	{
		PlayMode.Reset();
		var item = UIHost.Make(typeof(SortItemBaseInternal)).GetComponent<SortItemBaseInternal>();
		item.BackgroundImg = item.gameObject.AddComponent<Image>();
		item.UpIcon = new GameObject("Up").AddComponent<Image>();
		item.DownIcon = new GameObject("Down").AddComponent<Image>();
		item.SetIconDirection(false, true);
		// (false, true) shows only the down arrow and enables the background; (false, false) hides
		// both arrows and the background.
		Assert.Equal((false, true, true), (item.UpIcon.gameObject.activeSelf, item.DownIcon.gameObject.activeSelf, item.BackgroundImg.enabled));
		item.SetIconDirection(false, false);
		Assert.Equal((false, false, false), (item.UpIcon.gameObject.activeSelf, item.DownIcon.gameObject.activeSelf, item.BackgroundImg.enabled));
	}
}
