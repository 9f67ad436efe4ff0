/*
 * Shows another user's goals through a panel built from blank UI templates, waiting until the
 * fetched categories fill CategoryDict. It then checks the goals of the first category in order,
 * and which of them show their mask. Selecting category 2 reuses the same item objects: the first
 * two get new titles, the third is hidden, and the second sits one item height below the template.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The profile's goals tab (PlayerWin.GoalsBtnOnClick calls GoalsPanel.Show(the profile's user)).
[Collection("PlayMode")]
public class AchievementsTests
{
	[Fact]
	public void GoalsOfAnotherUserComeFromTheServerByCategoryAndReusedItemsAreStackedAnew()
	{
		UIHost.LogIn();
		var panel = UIBlank.Build<GoalsPanelBaseInternal>(null, ("OriginalCategoryObj", typeof(CategoryItemBaseInternal)),
			("OriginalSubCategoryObj", typeof(CategoryItemBaseInternal)), ("OriginalGoalObj", typeof(GoalItemBaseInternal)));
		var template = panel.OriginalGoalObj.GetComponent<GoalItemBaseInternal>();
		// The template needs an ItemRect. An existing RectTransform is used if there is one;
		// otherwise one is added.
		template.ItemRect = template.GetComponent<RectTransform>() ?? template.gameObject.AddComponent<RectTransform>();
		panel.Show(1002);
		PlayMode.RunUntil(() => panel.CategoryDict.Count > 0, 600);
		var items = panel.GetComponentsInChildren<GoalItemBaseInternal>(true).Where(g => g != template && g.gameObject.activeSelf).ToList();
		Assert.Equal(new[] { "Saver", "Wealthy", "Millionaire" }, items.Select(g => g.TitleTxt.text));
		Assert.Equal(new[] { false, true, false }, items.Select(g => g.MaskImg.gameObject.activeSelf));
		Assert.Equal(2, panel.CategoryDict.Count);

		panel.SelectCategory(2);
		Assert.Equal("Tourist", items[0].TitleTxt.text);
		Assert.Equal("Traveller", items[1].TitleTxt.text);
		Assert.False(items[2].gameObject.activeSelf);
		// The second item must sit exactly one item height below the template's y, so the reused
		// items are laid out again for the new category.
		Assert.Equal(template.transform.position.y - items[0].Height, items[1].transform.position.y, 3);
	}
}
