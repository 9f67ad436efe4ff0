/*
 * Builds the window from UpgradeAccountWinPrefab, marks the session as a guest and shows it, then
 * enters two different passwords and presses OK. The translated GeneralPasswordsNotMatch text must
 * appear and the window must stay open. The guest flag is restored in finally even when an
 * assertion fails.
 */
using UnityEngine;
using UnityEngine.StandIn;
using ValviVik.Teldevik.Utility;
using Xunit;

[Collection("PlayMode")]
public class UpgradeAccountWindowTests
{
	[Fact]
	public void GuestGetsTheRegisterFormAndMismatchedPasswordsAreRefused()
	{
		PlayMode.Reset();
		Part2Ui.Root("UpgradeAccountWinPrefab", typeof(UpgradeAccountWinBaseInternal));
		bool wasGuest = Session.IsGuest;
		Session.IsGuest = true;
		try
		{
			var win = UIManager.UpgradeAccountWin;
			win.Show(null, true);
			Assert.True(win.gameObject.activeSelf);
			Assert.True(win.CloseBtn.gameObject.activeSelf);
			win.Username.text = "newplayer";
			win.Email.text = "new@example.com";
			win.Password.text = "secret1";
			win.ConfirmPassword.text = "secret2";
			win.OKBtn_OnClick();
			Assert.Equal(Translation.Get("GeneralPasswordsNotMatch"), win.ErrorMessage.text);
			Assert.True(win.gameObject.activeSelf);
		}
		finally { Session.IsGuest = wasGuest; }
	}
}
