/*
 * Builds the pop menu on an inactive object and then activates it. A clickable object gets two
 * actions and is clicked, and the menu must list one button per action in order, run the second
 * button's action and close.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A click on an object with several actions opens the context menu, one button per action.
[Collection("PlayMode")]
public class PopMenuTests
{
	[Fact]
	public void ClickOnAnObjectWithActionsShowsTheirButtonsAndAButtonRunsItsActionAndCloses()
	{
		PlayMode.Reset();
		var go = new GameObject("PopMenu");
		go.SetActive(false);
		var menu = UIBlank.Build<PopMenuBaseInternal>(go);
		go.SetActive(true);
		var clickable = new GameObject("Chest").AddComponent<ClickableBaseInternal>();
		string ran = null;
		clickable.AddAction(() => ran = "open", "Open");
		clickable.AddAction(() => ran = "lock", "Lock");

		clickable.InvokeClick();
		Assert.True(menu.gameObject.activeSelf);
		// The template button is excluded because it is also a child of the menu.
		var buttons = menu.GetComponentsInChildren<SWButtonBaseInternal>().Where(b => b != menu.ButtonTemplate).ToList();
		Assert.Equal(new[] { "Open", "Lock" }, buttons.Select(b => b.ButtonText.text));
		buttons[1].onClick.Invoke();
		Assert.Equal("lock", ran);
		Assert.False(menu.gameObject.activeSelf);
	}
}
