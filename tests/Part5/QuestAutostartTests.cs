/*
 * Quest builds a quest with an autostart component for a given activity id and two steps, the
 * second a Quest-type step with linked value -5. One quest uses activity 0 and the other 99501.
 * The test waits until both are Accepted and checks that the second has advanced to step 1.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class QuestAutostartTests
{
	[Fact]
	public void AQuestStartsByItselfAlsoWhenItsActivityHasTheSettingAlready()
	{
		UIHost.LogIn();
		QuestDesignerBaseInternal Quest(int id, int activity)
		{
			var quest = new GameObject("Quest").AddComponent<QuestDesignerBaseInternal>();
			quest.gameObject.AddComponent<QuestAutostartBaseInternal>().InternalGameID = activity;
			quest.QuestID = id;
			quest.Steps = new[] { new QuestDesignerStep { Name = "Start" }, new QuestDesignerStep { Name = "Wait", Hint = "", Type = QuestDesignerStep.StepType.Quest, TypeLinkedValue = -5 } };
			return quest;
		}
		var local = Quest(9103, 0);
		var hunt = Quest(9104, 99501);
		Assert.True(PlayMode.RunUntil(() => local.IsStatus(QuestDesignerBaseInternal.QuestStatus.Accepted) && hunt.IsStatus(QuestDesignerBaseInternal.QuestStatus.Accepted), 300));
		Assert.Equal(1, hunt.CurrentStep);
	}
}
