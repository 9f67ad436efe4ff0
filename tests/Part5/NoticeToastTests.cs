/*
 * Opens the notice window with an item template carrying a reward sprite, raises a reward notice,
 * and checks that the newest item shows that sprite and the description. With a step of 0.5, the
 * first 4 frames cover 2 seconds and the title must be fully opaque by then. The next 14 frames
 * cover another 7 seconds, after which the item must be gone.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class NoticeToastTests
{
	[Fact]
	public void NoticeShowsItsIconFadesInAndClosesItselfAfterSevenSeconds()
	{
		UIHost.LogIn();
		PlayMode.Pace = false;
		UIBlank.Window<NoticeWinBaseInternal>("NoticeWinPrefab");
		var prefab = UIManager.Instance.NoticeWinPrefab.GetComponent<NoticeWinBaseInternal>();
		UIBlank.Build<NoticeItemBaseInternal>(prefab.OriginalNoticeItemRect.gameObject).RewardSprite = Sprite.Create(null, new Rect(), Vector2.zero);
		UIManager.NoticeWin.Notify("Prize", "A hat", Constants.NoticeType.Reward);
		var item = UIManager.NoticeWin.OriginalNoticeItemRect.parent.GetComponentsInChildren<NoticeItemBaseInternal>()[^1];
		Assert.True(item.gameObject.activeSelf);
		Assert.Same(item.RewardSprite, item.IconImg.sprite);
		Assert.Equal("A hat", item.DescriptionTxt.text);
		PlayMode.Step = 0.5f;
		PlayMode.Run(4);
		Assert.Equal(1f, item.TitleTxt.color.a);
		PlayMode.Run(14);
		// The step goes back to 1/30 before the final assertion, so a failing check doesn't leave
		// the half-second step in place for later tests.
		PlayMode.Step = 1f / 30f;
		Assert.True(item == null);
	}
}
