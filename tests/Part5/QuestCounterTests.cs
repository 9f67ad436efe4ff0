/*
 * Counter makes an inactive counter with the given id and position, so only the quest can turn it
 * on. The test registers a player at z=10 and builds two "coin" counters, a clickable coin at the
 * origin and a proximity ring at z=3, plus a "gem" counter. It then adds an autostarting quest
 * whose second step needs two coins, and drives one click and one move into range.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class QuestCounterTests
{
	static T Counter<T>(string id, Vector3 at) where T : QuestCounterBaseInternal
	{
		var counter = new GameObject(id).AddComponent<T>();
		counter.CounterID = id;
		counter.transform.position = at;
		counter.gameObject.SetActive(false);
		return counter;
	}

	[Fact]
	public void ACounterStepCountsAClickAndAnAvatarNearbyThenTheQuestEnds()
	{
		UIHost.LogIn();
		var player = new GameObject("PlayerChar");
		player.AddComponent<AvatarComponentBaseInternal>().AvatarID = Session.AvatarID;
		player.transform.position = new Vector3(0, 0, 10);
		WorldManager.RegisterPlayer(player);
		var coin = Counter<QuestCounterClickableBaseInternal>("coin", Vector3.zero);
		coin.CollectionEffect = new GameObject("Sparkle");
		var ring = Counter<QuestCounterProximityBaseInternal>("coin", new Vector3(0, 0, 3));
		var gem = Counter<QuestCounterClickableBaseInternal>("gem", Vector3.zero);
		var quest = new GameObject("Quest").AddComponent<QuestDesignerBaseInternal>();
		quest.gameObject.AddComponent<QuestAutostartBaseInternal>();
		quest.QuestID = 9102;
		quest.SuppressReward = true;
		quest.Steps = new[] { new QuestDesignerStep { Name = "Start" }, new QuestDesignerStep { Name = "Coins", Hint = "", Type = QuestDesignerStep.StepType.Counter, Identifier = "coin", TypeLinkedValue = 2 } };
		// Once the Coins step is current, both counters with its identifier turn on, while the
		// gem, which has another id, stays off.
		Assert.True(PlayMode.RunUntil(() => coin.gameObject.activeSelf, 300));
		Assert.True(ring.gameObject.activeSelf);
		Assert.False(gem.gameObject.activeSelf);
		PlayMode.Run(3);
		coin.GetComponent<ClickableBaseInternal>().InvokeClick();
		// The click hides the coin, spawns a clone of its collection effect and brings the step's
		// count to 1.
		Assert.False(coin.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Sparkle(Clone)"));
		Assert.Equal(1, quest.Steps[1].Counter);
		// The player starts 7 units from the ring; moving to z=2 brings it within 1 unit. That
		// second coin ends the quest and hides the ring.
		player.transform.position = new Vector3(0, 0, 2);
		Assert.True(PlayMode.RunUntil(() => QuestDesignerBaseInternal.LastSucceededQuest == 9102, 300));
		Assert.False(ring.gameObject.activeSelf);
	}
}
