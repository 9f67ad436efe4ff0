/*
 * The abuse window is run twice for the same player, first without the kick and then with it. Each
 * time the test waits until the window hides itself after the server's answer. Each answer appears
 * as a notice item, so the last two notices must be the report message and then the kick message,
 * in that order.
 */
using System.Linq;
using App;
using UnityEngine.StandIn;
using Xunit;

// Report abuse from a player's profile: a report is sent with its reason; the region owner's kick is granted.
[Collection("PlayMode")]
public class AbuseWinTests
{
	[Fact]
	public void ReportAndKickAreSentAndTheAnswerIsShown()
	{
		UIHost.LogIn();
		// The notice window and its item template are built so that the server's answers have
		// somewhere to appear.
		UIBlank.Window<NoticeWinBaseInternal>("NoticeWinPrefab");
		UIBlank.Build<NoticeItemBaseInternal>(UIManager.Instance.NoticeWinPrefab.GetComponent<NoticeWinBaseInternal>().OriginalNoticeItemRect.gameObject);
		var items = UIManager.NoticeWin.OriginalNoticeItemRect.parent;
		var win = UIManager.AbuseWin;
		int done = 0;
		foreach (var kick in new[] { false, true })
		{
			win.Show(1702, "rowdy7", () => done++);
			win.ReasonInput.text = "Spamming the chat";
			win.KickToggle.isOn = kick;
			win.KickToggle_OnClick(kick);
			win.OKBtn_OnClick();
			// The window closing is the sign that the answer came back. The loop waits for it
			// before starting the next report.
			PlayMode.RunUntil(() => !win.gameObject.activeSelf, 300);
		}
		Assert.Equal(2, done);
		var shown = items.GetComponentsInChildren<NoticeItemBaseInternal>().Select(i => i.DescriptionTxt.text).ToArray();
		Assert.Equal(new[] { "Thank you, your report was sent.", "rowdy7 will be kicked out." }, shown[^2..]);
	}
}
