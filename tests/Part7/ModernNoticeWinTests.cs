using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ValviVik.Teldevik.NewUI.NoticeWin;
using Xunit;

// The modern toast: notices show one after another, each held at least two seconds; a tap dismisses what is queued.
[Collection("PlayMode")]
public class ModernNoticeWinTests
{
	[Fact]
	public void NoticesQueueAndATapDismissesThem()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		var win = UIBlank.Build<ModernNoticeWinBaseInternal>();
		win.Notify("Quest", "First");
		win.Notify("Quest", "Second");
		PlayMode.RunUntil(() => win.Text.text == "First", 60);
		float shown = Time.time;
		PlayMode.RunUntil(() => win.Text.text == "Second", 600);
		// "Second" replaces "First" only after 2 to 3 s, so each notice is held at least two
		// seconds.
		Assert.InRange(Time.time - shown, 2f, 3f);
		win.Notify("Quest", "Third");
		PlayMode.RunUntil(() => win.Text.text == "Third", 600);
		// A tap hides the toast within a second, without the two-second hold.
		win.OnTouch();
		shown = Time.time;
		PlayMode.RunUntil(() => !win.Group.gameObject.activeSelf, 600);
		Assert.InRange(Time.time - shown, 0f, 1f);
	}
}
