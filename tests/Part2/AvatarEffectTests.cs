/*
 * Runs avatar effects through the startable effect activity, which starts the effect on the
 * registered player and reports its end through the callback given to StartRunning. The first test
 * checks a spawned object's placement, its time window, and the success result once the activity's
 * duration has passed. The second test checks a controller swap and a snapshot part against the
 * same clock, with the snapshot opening the photo window's upload mode.
 */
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
		// The avatar component sits on a child of the registered root, and the spawned sparkle is
		// expected at the root's position set on the next line.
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
		// With PlaceAtOrigin set, the copy spawned between 0.2 s and 0.6 s is expected at the
		// player's position (3, 0, 7) rather than at the effect's own.
		spawn.StartTime = 0.2f; spawn.EndTime = 0.6f; spawn.PlaceAtOrigin = true;
		var activity = new GameObject("Hug quest").AddComponent<StartableAvatarEffectBaseInternal>();
		activity.Effect = effect; activity.NPC = npc; activity.PlayerFocused = true; activity.Duration = 1f;
		bool? ended = null;
		PlayMode.Frame();

		activity.StartRunning(ok => ended = ok);
		// A spawned copy is matched by the "(" that Instantiate adds to its name, or by the
		// template once it has a parent; the unparented template made above does not match.
		GameObject Sparkle() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name.StartsWith("Sparkle(") || g.name == "Sparkle" && g.transform.parent != null);
		PlayMode.RunUntil(() => Sparkle() != null, 60);
		Assert.Equal(new Vector3(3, 0, 7), Sparkle().transform.position);
		Assert.Null(ended);
		PlayMode.RunUntil(() => ended != null, 120);
		Assert.True(ended);
		Assert.Null(Sparkle());
		// One effect is left after the end, so any copy the activity made while it ran is expected
		// to be gone.
		Assert.Single(Object.FindObjectsOfType<AvatarEffectBaseInternal>());
	}

	[Fact]
	public void ControllerSwapAndSnapshotPartsRunInTheirTimeWindows()
	{
		UIHost.LogIn();
		var player = new GameObject("PlayerChar");
		var core = new RuntimeAnimatorController { name = "Core" };
		var animator = player.AddComponent<Animator>();
		animator.runtimeAnimatorController = core;
		player.AddComponent<AvatarComponentBaseInternal>();
		WorldManager.RegisterPlayer(player);
		var effect = new GameObject("Pose").AddComponent<AvatarEffectBaseInternal>();
		effect.ManualStart = true;
		var swap = new GameObject("Swap").AddComponent<AvatarEffectReplaceController>();
		swap.transform.SetParent(effect.transform);
		swap.StartTime = 0.1f; swap.Duration = 0.5f; swap.ReplacementController = new RuntimeAnimatorController { name = "Pose" };
		var shot = new GameObject("Shot").AddComponent<AvatarEffectSnapshotBaseInternal>();
		shot.transform.SetParent(effect.transform);
		shot.TriggerTime = 0.3f;
		var activity = new GameObject("Pose quest").AddComponent<StartableAvatarEffectBaseInternal>();
		activity.Effect = effect; activity.NPC = new GameObject("NPC"); activity.PlayerFocused = true; activity.Duration = 2f;
		PlayMode.Frame();

		activity.StartRunning(ok => { });
		// The swap starts at 0.1 s, so this wait ends as soon as the animator no longer holds the
		// core controller.
		PlayMode.RunUntil(() => animator.runtimeAnimatorController != core, 60);
		Assert.Same(swap.ReplacementController, animator.runtimeAnimatorController);
		Assert.False(UIManager.PhotoWin.gameObject.activeSelf);
		// The snapshot triggers at 0.3 s, and its sign is the photo window's upload mode turning
		// active.
		PlayMode.RunUntil(() => UIManager.PhotoWin.UploadMode.activeSelf, 300);
		PlayMode.RunUntil(() => Object.FindObjectsOfType<AvatarEffectBaseInternal>().Length == 1, 300);
		// Once the swap's 0.5 s and the effect are over, the original controller is expected back
		// on the animator.
		Assert.Same(core, animator.runtimeAnimatorController);
	}
}
