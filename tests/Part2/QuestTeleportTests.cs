using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// A started quest's row in the quests window: Teleport takes the player to the current step's region (else the
// quest's), Reset abandons the quest on the server and shows it unstarted.
[Collection("PlayMode")]
public class QuestTeleportTests
{
	/// <summary>
	/// Only the region ID is checked, and only once loading has finished, because the player passes
	/// through a load before the teleport takes effect.
	/// </summary>
	[Fact]
	public void TeleportGoesToTheStepsRegionAndResetAbandonsTheQuest()
	{
		UIHost.LogIn();
		// The row and category templates are set on the window prefab and parented under it before
		// the window is shown, since the window clones them for its rows.
		var win = Object.FindObjectOfType<UIManager>().QuestsWinPrefab.GetComponent<QuestsWinBaseInternal>();
		win.OriginalQuestObj = Part2Ui.Prefab(typeof(QuestsWinItemBaseInternal));
		win.OriginalQuestObj.GetComponent<QuestsWinItemBaseInternal>().ProgressImages = new List<Image>();
		win.OriginalCategoryObj = Part2Ui.Prefab(typeof(CategoryItemBaseInternal));
		win.OriginalQuestObj.transform.SetParent(win.transform);
		win.OriginalCategoryObj.transform.SetParent(win.transform);
		bool accepted = false;
		AppBootstrap.RequestQuestAccept(4, 1, r => accepted = true);
		PlayMode.RunUntil(() => accepted, 300);
		QuestManager.RefreshTrackedQuests(true);
		PlayMode.RunUntil(() => QuestManager.QuestTracker != null, 300);
		UIManager.QuestsWin.Show();
		var row = UIManager.QuestsWin.GetComponentsInChildren<QuestsWinItemBaseInternal>().First(r => r.TitleTxt.text == "Garden walk");

		row.TeleportBtnOnClick();
		Assert.True(PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 22 && !WorldManager.LoadingInProgress, 600));
		// The finally turns player search back on even if the reset throws, so later tests in the
		// PlayMode collection do not inherit it switched off.
		WorldManager.allowPlayerSearch = false;   // online: the quest is abandoned on the server
		try { row.ResetBtnOnClick(); }
		finally { WorldManager.allowPlayerSearch = true; }
		// After a reset the progress label has no step after the colon. Spaces are stripped so the
		// label's spacing does not matter.
		Assert.Equal("QuestProgress:", row.ProgressTxt.text.Replace(" ", ""));
		bool Abandoned()
		{
			// A missing tracker means the state is not known yet, so it does not count as
			// abandoned.
			if (QuestManager.QuestTracker == null) return false;
			// A null quest array is read as empty, so a tracker with no quests counts as
			// abandoned.
			if (!(QuestManager.QuestTracker.QuestArray ?? new Quest[0]).Any(q => q.QuestID == 4)) return true;
			QuestManager.RefreshTrackedQuests(true);   // the abandon call may still be on its way
			return false;
		}
		Assert.True(PlayMode.RunUntil(Abandoned, 300));
	}
}
