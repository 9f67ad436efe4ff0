using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

// A uGUI button with a tooltip: while the pointer is over it, its Update feeds the space UI's custom tooltip.
[Collection("PlayMode")]
public class TooltipButtonTests
{
	[Fact]
	public void HoveredButtonFeedsItsTooltipAndOnlyWhileHovered()
	{
		PlayMode.Reset();
		// Cleared, so the asserted tooltip can only have come from a hovered button.
		UIBaseInternal.CustomTooltip = null;
		var buy = new GameObject("Buy").AddComponent<SWuGUIButton>();
		buy.Tooltip = "Buy this item";
		var sell = new GameObject("Sell").AddComponent<SWuGUIButton>();
		sell.Tooltip = "Sell this item";
		var ev = new PointerEventData(null);
		buy.OnPointerEnter(ev);
		// The tooltip is fed from Update, so a frame must run after the pointer enters.
		PlayMode.Run(1);
		Assert.Equal("Buy this item", UIBaseInternal.CustomTooltip);
		buy.OnPointerExit(ev);
		sell.OnPointerEnter(ev);
		PlayMode.Run(1);
		// After Buy is left, the tooltip must switch to Sell and not keep Buy's text.
		Assert.Equal("Sell this item", UIBaseInternal.CustomTooltip);
	}
}
