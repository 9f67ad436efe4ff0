/*
 * Logs in as a user whose inventory holds a multi-spawn bundle, presses Get on it, and checks what
 * shows before and after OK is pressed in the confirm window.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// "Get" on a multi-spawn bundle asks first; once confirmed, the bundle leaves the inventory and its items are shown.
[Collection("PlayMode")]
public class BundleMultiSpawnTests
{
	[Fact]
	public void GettingAMultiSpawnBundleIsConfirmedThenTheBundleIsUsedUp()
	{
		Host.Login();
		bool done = false;
		// The flag is set on success and on error alike, so the wait ends either way; bundle 1211
		// below is expected to be in this user's inventory.
		Session.LoginLastVisited(() => done = true, e => done = true, "bundler2", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 300);
		var Rows = Part2Ui.BundleWin();
		Part2Ui.Prefab(typeof(ConfirmWinBaseInternal)).SetActive(true);
		var win = UIManager.BundleWin;
		win.Show(1211, "Hat Crate", new BundleData());
		win.GetBtnOnClicked();
		PlayMode.RunUntil(() => ConfirmWinBaseInternal.Instance.ContentText.text != "", 300);
		// No rows appear while the confirm is unanswered, so Get on its own does not open the
		// bundle.
		Assert.Empty(Rows());
		Assert.Equal("ConfirmMultispawnText", ConfirmWinBaseInternal.Instance.ContentText.text);

		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		PlayMode.RunUntil(() => Rows().Length == 1, 300);
		Assert.Equal(new[] { "Green Hat" }, Rows());
		GenericResponse again = null;
		AppBootstrap.DeleteItemFromInventory(1211, r => again = r);
		PlayMode.RunUntil(() => again != null, 300);
		// Deleting the bundle a second time returns code 0, which shows that the confirmed Get had
		// already removed it from the inventory.
		Assert.Equal(0, again.Code);   // already gone
	}
}
