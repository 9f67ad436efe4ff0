using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The give-gold window: an amount typed and Give asks for confirmation; no amount, no question.
[Collection("PlayMode")]
public class CharityWinTests
{
	[Fact]
	public void GiveAsksToConfirmOnlyForAnAmount()
	{
		UIHost.LogIn();
		var win = UIManager.CharityWin;
		win.Show(7, "friend");
		var confirm = ConfirmWinBaseInternal.Instance.gameObject;
		// Hidden first, so activeSelf shows whether Give opened it.
		confirm.SetActive(false);
		// Text that is not a number counts as no amount, so nothing is asked.
		win.GoldAmountInput.text = "none";
		win.GiveGoldBtnOnClick();
		Assert.False(confirm.activeSelf);
		win.GoldAmountInput.text = "25";
		win.GiveGoldBtnOnClick();
		Assert.True(confirm.activeSelf);
	}
}
