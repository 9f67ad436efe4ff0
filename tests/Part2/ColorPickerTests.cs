/*
 * Builds a swatch widget that opens the shared colour picker window and reports each pick through
 * OnChange, then drives the window by calling its handlers directly. One test enters a hex colour
 * and confirms it with OK, and the other moves the hue bar and then cancels.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class ColorPickerTests
{
	static ColorPickerWidgetBaseInternal Widget(System.Action<Color> onChange)
	{
		var go = new GameObject("Swatch");
		// The object stays inactive while its fields are set, so the widget's enable-time code
		// finds Preview, Changer and OnChange already in place.
		go.SetActive(false);
		var widget = go.AddComponent<ColorPickerWidgetBaseInternal>();
		widget.Preview = new GameObject("Preview").AddComponent<Image>();
		widget.Changer = new GameObject("Changer").AddComponent<SWButtonBaseInternal>();
		widget.OnChange = onChange;
		go.SetActive(true);
		return widget;
	}

	[Fact]
	public void SwatchOpensThePickerAndAHexColourConfirmedWithOkBecomesTheSwatchColour()
	{
		PlayMode.Reset();
		Part2Ui.Root("ColorPickerWinPrefab", typeof(ColorPickerWinBaseInternal));
		PlayMode.Frame();
		Color last = Color.clear;
		var widget = Widget(c => last = c);
		widget.Changer.onClick.Invoke();
		var win = UIManager.ColorPickerWin;
		Assert.True(win.gameObject.activeSelf);
		Assert.Equal("FFFFFF", win.ColorInput.text);

		win.ColorInput.text = "FF8000";
		win.OnInputValueEntered();
		// In FF8000 the largest channel is FF, so the brightness is 1.
		Assert.Equal(1f, win.BrightnessScrollbar.value, 3);
		win.OnOKBtnClicked();
		Assert.False(win.gameObject.activeSelf);
		// Comparing as Color32 matches the 128/255 green to the byte the hex gave, with no float
		// rounding in the way.
		Assert.Equal((Color32)new Color(1f, 128 / 255f, 0f), (Color32)widget.Preview.color);
		Assert.Equal((Color32)widget.Preview.color, (Color32)last);
	}

	[Fact]
	public void ScrollbarsPickByHueAndCancelGivesBackTheOldColour()
	{
		PlayMode.Reset();
		Part2Ui.Root("ColorPickerWinPrefab", typeof(ColorPickerWinBaseInternal));
		PlayMode.Frame();
		Color last = Color.clear;
		var widget = Widget(c => last = c);
		widget.SetColor(Color.red);
		widget.Changer.onClick.Invoke();
		var win = UIManager.ColorPickerWin;
		win.HueScrollbar.value = 1 / 3f;
		win.OnHsbScrollbarValueChanged();
		// Hue 1/3 is 120 degrees. Starting from red, with full saturation and brightness, that
		// gives pure green, 00FF00, and the change is expected to reach OnChange at once.
		Assert.Equal("00FF00", win.ColorInput.text);
		Assert.Equal((Color32)Color.green, (Color32)last);
		win.OnCancelBtnClicked();
		// Cancel is expected to report the colour the swatch had when the picker opened.
		Assert.Equal(Color.red, last);
		Assert.Equal(Color.red, widget.Preview.color);
	}
}
