using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The HUD's top-right panel on the main UI: the quest tracker (UIBaseInternal.RefreshQuests, called when quests change)
// and the minimap's markers and zoom (UIBaseInternal's update calls UpdateMarksPosition and UpdateMiniMap).
[Collection("PlayMode")]
public class TopRightPanelTests
{
	/// <summary>
	/// A quest with one step per hint and Status 10, registered under its id in
	/// QuestManager.Quests.
	/// </summary>
	static QuestDesignerBaseInternal Quest(int id, string title, params string[] hints)
	{
		var q = new GameObject(title).AddComponent<QuestDesignerBaseInternal>();
		q.QuestID = id;
		q.QuestTitle = title;
		q.Steps = hints.Select(h => new QuestDesignerStep { Hint = h }).ToArray();
		q.Status = 10;
		QuestManager.Quests[id] = q;
		return q;
	}

	[Fact]
	public void TrackerListsAcceptedQuestsAndRestacksThemWhenAStepGrows()
	{
		UIHost.LogIn();
		// Clears quests left by earlier tests so only the two made here are listed.
		QuestManager.ClearQuests();
		var panel = UIManager.MainUI.TopRightPanel;
		// The panel clones this template for every quest, so it needs its ItemRect before the
		// first refresh.
		var template = UIHost.Make(typeof(QuestItemBaseInternal));
		template.transform.SetParent(panel.QuestsContentRect, false);
		template.GetComponent<QuestItemBaseInternal>().ItemRect = template.GetComponent<RectTransform>();
		panel.OriginalQuestObj = template;
		var tour = Quest(601, "Tour", "Go", "Walk to the gate, then past the fountain to the pier");
		Quest(602, "Hat", "Find it");
		QuestItemBaseInternal[] Items() => panel.QuestsContentRect.GetComponentsInChildren<QuestItemBaseInternal>(true).Where(i => i.gameObject.activeSelf).ToArray();

		UIBaseInternal.RefreshQuests();
		// Each title is followed by the current step and the step count: Tour has two steps and is
		// at 0, giving "Tour (0/2)".
		Assert.Equal(new[] { "Tour (0/2)", "Hat (0/1)" }, Items().Select(i => i.TitleTxt.text));
		// Step 1 has the long hint, so Tour's item grows on this refresh.
		tour.CurrentStep = 1;
		UIBaseInternal.RefreshQuests();
		var items = Items();
		Assert.Equal(new[] { "Tour (1/2)", "Hat (0/1)" }, items.Select(i => i.TitleTxt.text));
		// Items are restacked: the second item's top is the first's top minus the first's height.
		Assert.Equal(items[0].transform.position.y - items[0].Height, items[1].transform.position.y, 3);
		// Cleared again so these quests do not reach later tests.
		QuestManager.ClearQuests();
	}

	[Fact]
	public void OtherAvatarMarkersSitAtTheirOffsetFromThePlayerWhereverTheMapStarts()
	{
		UIHost.LogIn();
		var panel = UIManager.MainUI.TopRightPanel;
		var player = new GameObject("PlayerChar");
		new GameObject("Player Avatar").AddComponent<AvatarComponentBaseInternal>().transform.SetParent(player.transform);
		WorldManager.RegisterPlayer(player);
		player.transform.position = new Vector3(10, 0, 10);
		var other = new GameObject("Other").AddComponent<AvatarComponentBaseInternal>();
		other.transform.position = new Vector3(30, 0, 5);
		// The other avatar is the only one registered, so exactly one marker is placed.
		WorldManager.avatarComponents.Clear();
		WorldManager.avatarComponents[2001] = other;
		panel.MiniMapImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200);
		panel.MiniMapImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200);
		// The map's rect starts at (−100, −100), which must not shift the marker.
		panel.SetMiniMap(null, new Rect(-100, -100, 400, 400));
		panel.UpdateMarksPosition();
		// Cleared straight after the markers are placed, so later tests see no avatars from here.
		WorldManager.avatarComponents.Clear();
		// The clone is found by its name prefix, leaving out the MarkOtherAvatar template itself.
		var mark = panel.MarkOtherAvatar.transform.parent.GetComponentsInChildren<Transform>(true).Single(t => t.name.StartsWith(panel.MarkOtherAvatar.name) && t.gameObject != panel.MarkOtherAvatar);
		// World offset from the player on x and z: (30 − 10, 5 − 10) = (20, −5).
		Assert.Equal(new Vector3(20, -5, 0), mark.localPosition);
	}

	[Fact]
	public void ZoomButtonsScaleTheMinimapAroundThePlayerWithinTheMapsLimits()
	{
		UIHost.LogIn();
		var panel = UIManager.MainUI.TopRightPanel;
		panel.MiniMapImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100);
		panel.MiniMapImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
		var player = new GameObject("PlayerChar");
		new GameObject("Player Avatar").AddComponent<AvatarComponentBaseInternal>().transform.SetParent(player.transform);
		WorldManager.RegisterPlayer(player);
		player.transform.position = new Vector3(300, 0, 200);
		new GameObject("Terrain").AddComponent<Terrain>().terrainData = new TerrainData();   // the region's 1000 m map
		var cam = new GameObject("Main Camera", typeof(Camera));
		cam.AddComponent<MapRendererBaseInternal>().OrthoMapCamera = new GameObject("OrthoMapCamera", typeof(Camera));
		cam.AddComponent<UIBaseInternal>();
		// Two frames so the UI update runs UpdateMiniMap.
		PlayMode.Run(2);
		float Scale() => panel.MiniMapImg.rectTransform.localScale.x;
		// The scale is map size over metres shown: 1000 / 200 = 5.
		Assert.Equal(5f, Scale());   // 200 m across by default
		panel.ZoomInBtnOnClick();
		// Zooming in divides the metres shown by 1.5: 200 / 1.5 ≈ 133.3, giving a scale of 7.5.
		Assert.Equal(7.5f, Scale(), 3);
		panel.ZoomInBtnOnClick();
		// 133.3 / 1.5 would be below the 100-pixel image width, so the view stops at 100 m.
		Assert.Equal(10f, Scale());   // no closer than one metre a pixel
		// The image is offset by minus the player's x and z, (300, 200), keeping the player at the
		// centre.
		Assert.Equal(new Vector3(-300, -200, 0), panel.MiniMapImg.transform.localPosition);
		panel.ZoomInOutOnClick();
		// Zooming out multiplies by 1.5: 100 × 1.5 = 150 m.
		Assert.Equal(1000 / 150f, Scale(), 3);
		panel.ZoomInResetOnClick();
		Assert.Equal(5f, Scale());
		for (int i = 0; i < 5; i++) panel.ZoomInOutOnClick();
		// The steps from 200 m run 300, 450, 675 and then 1012.5, which is held at the map's 1000
		// m.
		Assert.Equal(1f, Scale());   // no further out than the whole map
	}

	[Fact]
	public void AddCreditsOpensThePaymentWindowButAGuestIsAskedToRegister()
	{
		UIHost.LogIn();
		UIManager.MainUI.TopRightPanel.AddCreditsBtnOnClick();
		Assert.True(UIManager.PaymentWin.gameObject.activeSelf);
		UIManager.PaymentWin.gameObject.SetActive(false);

		bool done = false;
		// Both callbacks set done, so the wait ends whether or not the guest login succeeds.
		Session.LoginLastVisited(() => done = true, e => done = true, "guest", "guest", "lastvisited");
		PlayMode.RunUntil(() => done, 300);
		UIManager.MainUI.TopRightPanel.AddCreditsBtnOnClick();
		Assert.False(UIManager.PaymentWin.gameObject.activeSelf);
		// A guest gets a confirm window instead of the payment window, and OK leads to account
		// upgrade.
		Assert.True(ConfirmWinBaseInternal.Instance.gameObject.activeSelf);
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		Assert.True(UIManager.UpgradeAccountWin.gameObject.activeSelf);
	}

	[Fact]
	public void RefreshButtonShowsTheServersBalanceAndShowingTheHudCountsUnreadMail()
	{
		UIHost.LogIn();
		var panel = UIManager.MainUI.TopRightPanel;
		// Set to −7 so the wait ends once the refresh has replaced it with the server's value.
		Session.Credits = -7;
		panel.BalanceRefreshBtnOnClick();
		PlayMode.RunUntil(() => Session.Credits != -7, 300);
		// Both balances are shown with "#,0" grouping, e.g. 12345 as "12,345" with a comma group
		// separator.
		Assert.Equal((Session.Silver.ToString("#,0"), Session.Credits.ToString("#,0")), (panel.MiosValueTxt.text, panel.CreditsValueTxt.text));
		bool loaded = false;
		Session.LoadMailBox(() => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		UIManager.MainUI.Show();
		Assert.Equal(Session.Mail.NewMail.ToString(), panel.UnreadMailTxt.text);
		// The unread counter object is shown only when there is new mail.
		Assert.Equal(Session.Mail.NewMail > 0, panel.UnreadmailObj.activeSelf);
	}
}
