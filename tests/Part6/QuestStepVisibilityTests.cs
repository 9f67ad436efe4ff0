using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Objects shown only on listed quest steps (QuestGameObject) and the UI hidden over a step range (QuestHideUI), both
// following the quest's current step as the player moves through it.
[Collection("PlayMode")]
public class QuestStepVisibilityTests
{
	[Fact]
	public void ObjectsAndUiFollowTheQuestsCurrentStep()
	{
		UIHost.LogIn();
		var quest = new GameObject("Treasure").AddComponent<QuestDesignerBaseInternal>();
		quest.QuestID = 6601;
		quest.Type = QuestDesignerBaseInternal.QuestType.TemporaryQuest;
		quest.Steps = new[] { new QuestDesignerStep { Name = "Start", Hint = "" }, new QuestDesignerStep { Name = "Dig", Hint = "" },
			new QuestDesignerStep { Name = "Open", Hint = "" } };
		var shown = new GameObject("On step 2").AddComponent<QuestGameObjectBaseInternal>();
		shown.QuestID = 6601;
		shown.StepsEnabled = new[] { 2 };
		var chest = new GameObject("Chest");
		chest.transform.SetParent(shown.transform);
		var hideUi = new GameObject("No UI while digging").AddComponent<QuestHideUIBaseInternal>();
		hideUi.QuestID = 6601;
		hideUi.MinStep = hideUi.MaxStep = 2;   // 1-based: the quest's step 1
		PlayMode.RunUntil(() => quest.HasBeenSet, 300);   // the quest shown on its first step, as it loads with the region
		PlayMode.Run(2);
		Assert.False(chest.activeSelf);
		Assert.True(UIManager.Instance.gameObject.activeSelf);

		quest.StartQuest();
		PlayMode.Run(2);
		Assert.Equal((false, false), (chest.activeSelf, UIManager.Instance.gameObject.activeSelf));
		quest.NextStep();
		PlayMode.Run(2);
		Assert.Equal((true, true), (chest.activeSelf, UIManager.Instance.gameObject.activeSelf));
		Object.Destroy(quest.gameObject);
		PlayMode.Run(2);
		Assert.False(chest.activeSelf);
	}
}
