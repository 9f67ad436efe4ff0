using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class AvatarEffectTests
{
	[Fact]
	public void EffectActivityPlaysOnThePlayerSpawningItsObjectInItsTimeWindowThenEnds()
	{
		PlayMode.Reset();
		var playerChar = new GameObject("PlayerChar");
		var avatar = new GameObject("Player Avatar");
		avatar.transform.SetParent(playerChar.transform);
		avatar.AddComponent<AvatarComponentBaseInternal>();
		avatar.AddComponent<Animator>();
		WorldManager.RegisterPlayer(playerChar);
		playerChar.transform.position = new Vector3(3, 0, 7);
		var npc = new GameObject("NPC");
		npc.AddComponent<Animator>();

		var effect = new GameObject("Hearts").AddComponent<AvatarEffectBaseInternal>();
		effect.ManualStart = true;
		var part = new GameObject("Sparkles");
		part.transform.SetParent(effect.transform);
		var spawn = part.AddComponent<AvatarEffectObjectBaseInternal>();
		spawn.Object = new GameObject("Sparkle");
		spawn.StartTime = 0.2f; spawn.EndTime = 0.6f; spawn.PlaceAtOrigin = true;
		var activity = new GameObject("Hug quest").AddComponent<StartableAvatarEffectBaseInternal>();
		activity.Effect = effect; activity.NPC = npc; activity.PlayerFocused = true; activity.Duration = 1f;
		bool? ended = null;
		PlayMode.Frame();

		activity.StartRunning(ok => ended = ok);
		GameObject Sparkle() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name.StartsWith("Sparkle(") || g.name == "Sparkle" && g.transform.parent != null);
		PlayMode.RunUntil(() => Sparkle() != null, 60);
		Assert.Equal(new Vector3(3, 0, 7), Sparkle().transform.position);
		Assert.Null(ended);
		PlayMode.RunUntil(() => ended != null, 120);
		Assert.True(ended);
		Assert.Null(Sparkle());
		Assert.Single(Object.FindObjectsOfType<AvatarEffectBaseInternal>());
	}
}
