/*
 * Registers two marker prefabs told apart only by layer (1 for the bang, 2 for the question mark),
 * a main camera and two NPCs with dialogue hidden. It then adds a two-step quest whose first step
 * targets the giver and whose second targets the finder. The layer of each NPC's QuestSymbol child
 * shows which marker it carries as the quest goes from offered to accepted to done.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class QuestNpcTests
{
	[Fact]
	public void TheGiverShowsABangAClickStartsTheQuestAndTheNextNpcShowsAQuestionMark()
	{
		UIHost.LogIn();
		Resources.Register("Prefabs/QuestBang", new GameObject("Bang") { layer = 1 });
		Resources.Register("Prefabs/QuestQuestion", new GameObject("Question") { layer = 2 });
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		var giver = new GameObject("Giver").AddComponent<QuestNPCBaseInternal>();
		var finder = new GameObject("Finder").AddComponent<QuestNPCBaseInternal>();
		giver.HideDialogue = finder.HideDialogue = true;
		var quest = new GameObject("Quest").AddComponent<QuestDesignerBaseInternal>();
		quest.QuestID = 9101;
		quest.SuppressReward = true;
		quest.Steps = new[] { new QuestDesignerStep { Name = "Ask", DestinationNPC = giver }, new QuestDesignerStep { Name = "Find", Hint = "Find him", DestinationNPC = finder } };
		Assert.True(PlayMode.RunUntil(() => giver.IsActive, 300));
		Assert.Equal(1, giver.transform.Find("QuestSymbol").gameObject.layer);
		Assert.True(giver.transform.Find("QuestSymbol").rotation == Quaternion.identity);
		Assert.False(finder.IsActive);
		// Clicking the giver accepts the quest and deactivates the giver. It also gives the finder
		// the question marker, layer 2.
		giver.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.True(quest.IsStatus(QuestDesignerBaseInternal.QuestStatus.Accepted));
		Assert.False(giver.IsActive);
		Assert.Equal(2, finder.transform.Find("QuestSymbol").gameObject.layer);
		// The finder is the destination of the last step, so clicking it completes the quest.
		finder.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.Equal(9101, QuestDesignerBaseInternal.LastSucceededQuest);
	}
}
