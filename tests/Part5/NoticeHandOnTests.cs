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
		Assert.Equal(new[] { "Step done", "Exit" }, System.Array.ConvertAll(shown[^2..], i => i.DescriptionTxt.text));
	}
}
