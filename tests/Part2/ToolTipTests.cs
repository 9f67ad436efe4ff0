/*
 * Logs into the UI host and clones a button, then hovers it three times with different text and
 * image. Each time it reads back the shared tool tip instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

// The overlay's tool tip as a hovered button shows it: its text (and image), sized to the text; gone on exit.
[Collection("PlayMode")]
public class ToolTipTests
{
	[Fact]
	public void HoveredButtonShowsASizedTipAndHidesItOnExit()
	{
		UIHost.LogIn();
		var button = Object.Instantiate(UIHost.Make(typeof(SWButtonBaseInternal))).GetComponent<SWButtonBaseInternal>();
		button.gameObject.SetActive(true);
		var tip = ToolTipBaseInternal.Instance;
		var hover = new PointerEventData(EventSystem.current);

		button.ToolTipText = "Stand up";
		button.ToolTipTexture = null;
		// Each enter rereads the button's current text and texture, so the later hovers need no
		// exit in between.
		button.OnPointerEnter(hover);
		Assert.True(tip.gameObject.activeSelf);
		Assert.Equal(("Stand up", true, false), (tip.TipText.text, tip.TipText.gameObject.activeSelf, tip.TipImagePanelObj.activeSelf));
		// A short text gives a 120x64 box; 60 characters grow it to 224x116.
		Assert.Equal(new Vector2(120, 64), tip.TipRect.rect.size);

		button.ToolTipText = new string('x', 60);
		button.OnPointerEnter(hover);
		Assert.Equal(new Vector2(224, 116), tip.TipRect.rect.size);

		button.ToolTipTexture = new Texture2D(8, 8);
		button.OnPointerEnter(hover);
		Assert.Equal((true, false), (tip.TipImagePanelObj.activeSelf, tip.TipText.gameObject.activeSelf));
		Assert.Same(button.ToolTipTexture, tip.TipImage.texture);
		// With an image, the text is hidden and the box becomes 320x130.
		Assert.Equal(new Vector2(320, 130), tip.TipRect.rect.size);

		button.OnPointerExit(hover);
		Assert.False(tip.gameObject.activeSelf);
	}
}
