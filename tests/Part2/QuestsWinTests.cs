using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class QuestsWinTests
{
	[Fact]
	public void StartedQuestsFromTheServerAreListedUnderTheirTypeAndFilteredBySearch()
	{
		Host.Login();
		int accepted = 0;
		AppBootstrap.RequestQuestAccept(1, -1, r => accepted++);
		AppBootstrap.RequestQuestAccept(2, -1, r => accepted++);
		PlayMode.RunUntil(() => accepted == 2, 300);
		QuestManager.RefreshTrackedQuests(true);
		PlayMode.RunUntil(() => QuestManager.QuestTracker != null, 300);

		var prefab = Part2Ui.Root("QuestsWinPrefab", typeof(QuestsWinBaseInternal));
		var win = prefab.GetComponent<QuestsWinBaseInternal>();
		var row = Part2Ui.Prefab(typeof(QuestsWinItemBaseInternal));
		// Part2Ui.Prefab fills only Component and GameObject fields, so the image list has to be
		// supplied here.
		row.GetComponent<QuestsWinItemBaseInternal>().ProgressImages = new List<Image>();
		row.transform.SetParent(prefab.transform);
		win.OriginalQuestObj = row;
		var category = Part2Ui.Prefab(typeof(CategoryItemBaseInternal));
		category.transform.SetParent(prefab.transform);
		win.OriginalCategoryObj = category;
		// From here on the live window is used rather than the prefab's component.
		win = UIManager.QuestsWin;
		string[] Rows() => win.GetComponentsInChildren<QuestsWinItemBaseInternal>().Where(r => r.gameObject.activeSelf).Select(r => r.TitleTxt.text).ToArray();

		win.Show();
		// The main quest's title carries its region name as a prefix, which the "plaza" search
		// below is expected to match.
		Assert.Equal(new[] { "Welcome Plaza - Welcome tour", "Lost hat" }, Rows());
		// Exactly one category entry is expected for the Main quest type.
		Assert.Single(win.CategoryDict.Keys, (int)Constants.QuestType.Main);

		win.SearchInput.text = "HAT";
		win.SearchValueOnChanged();
		Assert.Equal(new[] { "Lost hat" }, Rows());
		win.SearchInput.text = "plaza";
		win.SearchValueOnChanged();
		Assert.Equal(new[] { "Welcome Plaza - Welcome tour" }, Rows());

		QuestsWinItemBaseInternal Row(string title) => win.GetComponentsInChildren<QuestsWinItemBaseInternal>().First(r => r.gameObject.activeSelf && r.TitleTxt.text == title);
		Row("Welcome Plaza - Welcome tour").DetailBtnOnClick();   // the row's Detail button
		// Details arrive asynchronously, so the test waits until the reward text fills in.
		PlayMode.RunUntil(() => win.RewardTxt.text != "", 300);
		// The detail panel replaces the list, and the reward of 25 is shown with the Mios icon.
		Assert.Equal((false, true, "See the plaza.", "25", true), (win.ListPanelObj.activeSelf, win.DetailPanelObj.activeSelf, win.DescriptionTxt.text, win.RewardTxt.text, win.MiosIconObj.activeSelf));
		// The search is cleared so the "Lost hat" row is active again.
		win.SearchInput.text = "";
		win.SearchValueOnChanged();
		Row("Lost hat").DetailBtnOnClick();
		PlayMode.RunUntil(() => win.RewardTxt.text == "A red hat", 300);
		// An item reward shows its description without the Mios icon.
		Assert.False(win.MiosIconObj.activeSelf);
	}
}
