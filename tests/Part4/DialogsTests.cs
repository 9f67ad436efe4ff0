/*
 * Drives two dialog flows through their button handlers. The first is a popup opened with an empty
 * cancel text, which lands in the info window and runs its handler on OK. The second is the
 * renamer NPC's click, which fills the prompt with the user's name and, on OK, chains into the
 * confirm window.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class DialogsTests
{
	[Fact]
	public void PopupWithoutACancelOpensTheInfoBoxAndOkRunsItsHandler()
	{
		PlayMode.Reset();
		// The confirm window is built but hidden, so the assertions below see the info box open
		// rather than the confirm window.
		UIBlank.Build<ConfirmWinBaseInternal>().gameObject.SetActive(false);
		var info = UIBlank.Build<InfoWinBaseInternal>();
		bool ok = false;
		UIManager.OpenPopup("The shop is closed.", "", () => ok = true);
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal("The shop is closed.", info.ContentText.text);
		Assert.False(string.IsNullOrEmpty(info.OKBtnText.text));
		info.OKBtn_OnClick();
		Assert.True(ok);
		Assert.False(info.gameObject.activeSelf);
	}

	[Fact]
	public void RenamerNpcClickPromptsWithTheNameAndOkAsksToConfirmTheTypedName()
	{
		PlayMode.Reset();
		var confirm = UIBlank.Build<ConfirmWinBaseInternal>();
		var prompt = UIBlank.Build<PromptWinBaseInternal>();
		var npc = new GameObject("Renamer").AddComponent<RenamerNPCBaseInternal>();
		// One frame runs before the clickable component is fetched from the NPC and clicked.
		PlayMode.Run(1);
		npc.GetComponent<ClickableBaseInternal>().OnClick();
		Assert.True(prompt.gameObject.activeSelf);
		Assert.Equal("Rename your avatar?", prompt.ContentText.text);
		Assert.Equal(Session.UserName ?? "", prompt.PromptInput.text);
		prompt.PromptInput.text = "NewName";
		prompt.OKBtn_OnClick();
		Assert.False(prompt.gameObject.activeSelf);
		Assert.True(confirm.gameObject.activeSelf);
		Assert.Contains("Rename to NewName?", confirm.ContentText.text);
		confirm.CancelBtn_OnClick();
	}
}
