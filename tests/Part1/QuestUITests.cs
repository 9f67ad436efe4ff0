/*
 * Builds the quest window with UIBlank.Window from QuestUIPrefab, giving it a BranchBtnOriginal
 * button template. It creates temporary quests whose first step is a BranchNpc step with the given
 * options, followed by two plain steps. ClickNpc binds a new QuestNPCBaseInternal to a quest at
 * step 0 and clicks it, which opens UIManager.QuestUI. The tests then press branch buttons and
 * check CurrentStep, or call QuestManager.ShowQuestCompleted and read the completion window.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The quest pop-ups as the quest system opens them: a click on a quest NPC shows its step's dialog; a finished quest shows its reward.
[Collection("PlayMode")]
public class QuestUITests
{
	static void Window()
	{
		UIHost.LogIn();
		// The tuple names the template child and its component type, giving the window a button
		// original to copy for each branch option.
		UIBlank.Window<QuestUIBaseInternal>("QuestUIPrefab", ("BranchBtnOriginal", typeof(SWButtonBaseInternal)));
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		CameraManager.ResetCamera();
	}

	static QuestDesignerBaseInternal Quest(string title, params QuestBranchOption[] options)
	{
		var quest = new GameObject(title).AddComponent<QuestDesignerBaseInternal>();
		quest.QuestTitle = title;
		quest.Type = QuestDesignerBaseInternal.QuestType.TemporaryQuest;
		// %PLAYER% is expected to show as the logged-in name "tester" in the dialog. Steps 1 and 2
		// are the targets of NextStepIndex.
		quest.Steps = new[] { new QuestDesignerStep { Name = "Crossroads", Description = "Which way, %PLAYER%?", Type = QuestDesignerStep.StepType.BranchNpc, BranchOptions = options },
			new QuestDesignerStep { Name = "Left", Hint = "" }, new QuestDesignerStep { Name = "Right", Hint = "" } };
		return quest;
	}

	static void ClickNpc(QuestDesignerBaseInternal quest)
	{
		var npc = new GameObject("NPC " + quest.QuestTitle).AddComponent<QuestNPCBaseInternal>();
		npc.HideQuestBang = true;
		npc.Init(quest, 0);
		// One frame runs after the click so the dialog can appear before it is read.
		npc.GetComponent<ClickableBaseInternal>().InvokeClick();
		PlayMode.Run(1);
	}

	[Fact]
	public void NpcDialogOffersTheStepsBranchesAndTheChosenOneAdvancesTheQuest()
	{
		Window();
		var fork = Quest("Fork", new QuestBranchOption { OptionName = "Go left", NextStepIndex = 1 }, new QuestBranchOption { OptionName = "Go right", NextStepIndex = 2 });
		ClickNpc(fork);
		var ui = UIManager.QuestUI;
		Assert.True(ui.QuestDialogWinObj.activeSelf);
		Assert.Equal("Which way, tester?", ui.StepDescription.text);
		var buttons = ui.GetComponentsInChildren<SWButtonBaseInternal>();
		// The button is found by its label, so the order in which buttons were made does not
		// matter.
		System.Array.Find(buttons, b => b.ButtonText.text == "Go right").onClick.Invoke();
		// "Go right" has NextStepIndex 2, so the quest moves to step 2 and the dialog closes.
		Assert.Equal(2, fork.CurrentStep);
		Assert.False(ui.QuestDialogWinObj.activeSelf);

		var lane = Quest("Lane", new QuestBranchOption { OptionName = "Go on", NextStepIndex = 1 });
		ClickNpc(lane);
		buttons = ui.GetComponentsInChildren<SWButtonBaseInternal>();   // the first option's button, reused
		// GetComponentsInChildren skips inactive objects, so Single holds only if the fork quest's
		// second button is hidden rather than still shown.
		Assert.Single(buttons);
		buttons[0].onClick.Invoke();
		Assert.Equal(1, lane.CurrentStep);
		// The fork quest stays at step 2, so the reused button acted on lane alone.
		Assert.Equal(2, fork.CurrentStep);
	}

	[Fact]
	public void CompletedQuestCountsTheRewardUpOrNamesTheItem()
	{
		Window();
		var quest = Quest("Fork");
		QuestManager.ShowQuestCompleted(quest, 25);
		var ui = UIManager.QuestUI;
		Assert.True(ui.QuestCompletedWinObj.activeSelf);
		Assert.Equal("Fork", ui.QuestName.text);
		// The text reaches "25 Earned!" only after frames run, so it is polled for up to 120
		// frames.
		PlayMode.RunUntil(() => ui.Description.text == "25 Earned!", 120);
		Assert.Equal("25 Earned!", ui.Description.text);
		QuestManager.ShowQuestCompleted(quest, 1, 8, "Red Hat");
		// With an item name given, the text names the item, and it is checked without running a
		// frame.
		Assert.Equal("Red Hat Earned!", ui.Description.text);
	}
}
