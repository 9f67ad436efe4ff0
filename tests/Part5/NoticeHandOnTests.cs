/*
 * Both tests log into the UI host and give the notice window prefab an item template. They then
 * read the notice items under the template's parent after a notice is raised from outside the
 * window. The first sends one notice through ShowNotice and one through NotifyUser and checks that
 * their descriptions are the last two items, in that order.
 */
using App;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class NoticeHandOnTests
{
	[Fact]
	public void ANoticeShownThroughHintManagerAppearsInTheOpenNoticeWindow()
	{
		UIHost.LogIn();
		UIBlank.Window<NoticeWinBaseInternal>("NoticeWinPrefab");
		UIBlank.Build<NoticeItemBaseInternal>(UIManager.Instance.NoticeWinPrefab.GetComponent<NoticeWinBaseInternal>().OriginalNoticeItemRect.gameObject);
		var items = UIManager.NoticeWin.OriginalNoticeItemRect.parent;
		HintManager.ShowNotice("Quest", "Step done", Constants.NoticeType.Info);
		HintManager.NotifyUser("Vehicle", "Exit", Constants.NoticeType.Warning);
		var shown = items.GetComponentsInChildren<NoticeItemBaseInternal>();
		// shown[^2..] takes only the last two items, so notices left by earlier tests in the
		// shared collection don't affect the check.
		Assert.Equal(new[] { "Step done", "Exit" }, System.Array.ConvertAll(shown[^2..], i => i.DescriptionTxt.text));
	}

	// After login, with the UI up and no notice window open yet, an earned-Mios notice opens it and shows there.
	[Fact]
	public void AnEarnedMiosNoticeShowsInTheNoticeWindowAfterLogin()
	{
		UIHost.LogIn();
		UIBlank.Window<NoticeWinBaseInternal>("NoticeWinPrefab");
		UIBlank.Build<NoticeItemBaseInternal>(UIManager.Instance.NoticeWinPrefab.GetComponent<NoticeWinBaseInternal>().OriginalNoticeItemRect.gameObject);
		UIBaseInternal.ShowEarnMios(25);
		var shown = UIManager.NoticeWin.OriginalNoticeItemRect.parent.GetComponentsInChildren<NoticeItemBaseInternal>();
		// Only the leading amount in the title is checked, not the wording after it.
		Assert.Contains(shown, i => i.TitleTxt.text.StartsWith("25 "));
	}
}
