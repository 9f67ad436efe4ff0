/*
 * Builds a player and an effect NPC, both with animators, and seeds the asset cache with an
 * inactive two-person effect. It then spawns the effect through the networked object manager and
 * follows it from the ring to its end.
 */
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A two-person gesture spawned for the player: it waits in its ring, an effect NPC that stands within 5 m joins it,
// then both avatars play their clips on one spot with the initiator's hand reaching for the partner; at the end the
// partner goes back where it stood.
[Collection("PlayMode")]
public class TwoPersonAnimationTests
{
	/// <summary>
	/// Adds an animator with a controller named Core and an avatar animator driver that initialises
	/// on startup. Also adds the Hips child whose position the IK check reads.
	/// </summary>
	static AvatarAnimatorBaseInternal Avatar(GameObject go)
	{
		go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Core" };
		var driver = go.AddComponent<AvatarAnimatorBaseInternal>();
		driver.InitialiseOnStartup = true;
		new GameObject("Hips").transform.SetParent(go.transform, false);
		return driver;
	}

	static AnimationClip Clip(string name, float length)
	{
		var clip = new AnimationClip { name = name };
		typeof(AnimationClip).GetProperty("length").SetValue(clip, length);   // as the imported clip has it
		return clip;
	}

	[Fact]
	public void RingJoinsTheNearbyNpcAndBothPlayTheirClipsOnOneSpotThenThePartnerGoesBack()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		Resources.Register("Prefabs/ClipRing", new GameObject("ClipRing"));
		var player = new GameObject("PlayerChar");
		player.transform.position = new Vector3(10, 0, 10);
		var me = Avatar(player);
		player.AddComponent<AvatarComponentBaseInternal>().AvatarID = Session.AvatarID = 1001;
		WorldManager.RegisterPlayer(player);
		var npc = new GameObject("Dancer");
		npc.transform.position = new Vector3(13, 0, 10);
		var partner = Avatar(npc);
		npc.AddComponent<AvatarEffectNPCBaseInternal>();

		// The bundle stays inactive, so the effect template's components do not wake up in the
		// scene.
		var bundle = new GameObject("Bundle");
		bundle.SetActive(false);
		var duet = new GameObject("Duet");
		duet.transform.SetParent(bundle.transform);
		duet.AddComponent<NetworkedObject>();
		var effect = duet.AddComponent<AvatarEffectBaseInternal>();
		effect.Participants = 2; effect.UsesRadius = true; effect.EntryRadius = 3;
		var moves = new GameObject("Moves").AddComponent<AvatarMultiAnimationEffectBaseInternal>();
		moves.transform.SetParent(duet.transform);
		moves.ClipA = Clip("Lead", 1f); moves.ClipB = Clip("Follow", 0.5f);
		moves.IKTargets = new[] { new AvatarMultiAnimationEffectBaseInternal.MultiEffectIK { Participant = AvatarParticipants.Initiator, Target = AvatarIKGoal.RightHand, Destination = HumanBodyBones.Hips, EndTime = 5 } };
		// The loader's private static objectCache is seeded under the bundle's URL, so the spawn
		// can take the effect from the cache.
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		string url = AppBootstrap.GetUrl("items/96/duet.bundle");
		cache[url] = duet;
		PlayMode.Frame();

		NetworkedObjectManagerBaseInternal.Instantiate(url, 1001, new Position(player.transform.position, Quaternion.identity), new VariableHashtable { { 0, 1001 }, { 1, "tester" } });
		// The NPC stands 3 m along x from the player; the wait ends once it has been moved onto
		// the player's spot.
		PlayMode.RunUntil(() => npc.transform.position == player.transform.position, 60);
		Assert.Null(Object.FindObjectOfType<AvatarRingTriggerBaseInternal>());
		// Each avatar gets an override controller whose Custom slot holds its own clip: Lead for
		// the initiator, Follow for the partner.
		Assert.Same(moves.ClipA, ((AnimatorOverrideController)me.GetComponent<Animator>().runtimeAnimatorController)["Custom"]);
		Assert.Same(moves.ClipB, ((AnimatorOverrideController)partner.GetComponent<Animator>().runtimeAnimatorController)["Custom"]);
		var reach = player.GetComponent<AvatarIKTaskBaseInternal>();
		Assert.True(reach.Active);
		// The initiator's right-hand reach targets the partner's Hips child.
		Assert.Equal(npc.transform.Find("Hips").position, reach.Target);

		// Waits for the NPC to leave the shared spot and checks it is back at (13, 0, 10); two
		// frames later the effect is gone.
		PlayMode.RunUntil(() => npc.transform.position != player.transform.position, 120);
		Assert.Equal(new Vector3(13, 0, 10), npc.transform.position);
		PlayMode.Run(2);
		Assert.Null(Object.FindObjectOfType<AvatarMultiAnimationEffectBaseInternal>());
	}
}
