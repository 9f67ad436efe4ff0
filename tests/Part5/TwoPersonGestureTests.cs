/*
 * Builds bare avatars with a head child and two-participant effects with an entry radius of 3,
 * then feeds the effects network messages or an NPC entry directly. The first test spawns effects
 * owned by player 1003 twenty units from the local player 1001 and checks how they handle confirm
 * and destroy messages. The second starts an effect through an NPC and follows the fixed camera
 * that a rail child drives until the effect ends.
 */
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Gestures for two: another player's effect waits in its ring until its owner confirms a partner; an NPC can join one; a camera-rail child tracks the pair.
[Collection("PlayMode")]
public class TwoPersonGestureTests
{
	/// <summary>
	/// The avatar component is disabled, and the head sits 1.5 above the root for the camera tests
	/// to aim at.
	/// </summary>
	static AvatarComponentBaseInternal Avatar(string name, uint id, Vector3 at)
	{
		var root = new GameObject(name);
		root.transform.position = at;
		var avatar = root.AddComponent<AvatarComponentBaseInternal>();
		avatar.enabled = false;
		avatar.AvatarID = id;
		root.AddComponent<Animator>();
		new GameObject("Head").transform.SetParent(root.transform, false);
		root.transform.Find("Head").localPosition = new Vector3(0, 1.5f, 0);
		return avatar;
	}

	static AvatarEffectBaseInternal Effect()
	{
		var effect = new GameObject("Hug").AddComponent<AvatarEffectBaseInternal>();
		(effect.Participants, effect.UsesRadius, effect.EntryRadius) = (2, true, 3);
		return effect;
	}

	[Fact]
	public void TheOwnersConfirmStartsThePairAndOnlyTheOwnerCanDestroyIt()
	{
		PlayMode.Reset();
		Session.AvatarID = 1001;
		var me = Avatar("PlayerChar", 1001, Vector3.zero);
		WorldManager.RegisterPlayer(me.gameObject);
		var other = Avatar("Other", 1003, new Vector3(20, 0, 0));
		WorldManager.avatarComponents[1003] = other;
		AvatarEffectBaseInternal hug = Effect(), dance = Effect();
		foreach (var e in new[] { hug, dance })
		{
			e.transform.position = new Vector3(20, 0, 0); // spawned where its owner stands, away from the player
			// Key 0 is the owner's avatar id and key 1 the bundle path.
			e.SpawnParameters = new Dictionary<object, object> { { 0, 1003 }, { 1, "items/96/hug.bundle" } };
		}
		PlayMode.Run(2);
		Assert.NotNull(hug.GetComponent<AvatarRingTriggerBaseInternal>());
		// Two frames after spawning, the effect has its ring trigger but has not started, because
		// no partner has joined yet.
		Assert.False(hug.Started);

		// Key 0 is the owner 1003 and key 1 the partner 1001. The local player is the partner, so
		// it participates as AvatarB.
		hug.OnRecieveMessage("AvatarEffect_Confirm", new Dictionary<object, object> { { 0, 1003 }, { 1, 1001 } });
		Assert.True(hug.Started && hug.Participating);
		Assert.Equal((other.transform, me.transform), (hug.AvatarA, hug.AvatarB));
		dance.OnRecieveMessage("AvatarEffect_Destroy", new Dictionary<object, object> { { 0, 1001 } });
		PlayMode.Run(1);
		// A destroy naming 1001, who is not the owner, leaves the effect alive.
		Assert.True(dance != null);
		dance.OnRecieveMessage("AvatarEffect_Destroy", new Dictionary<object, object> { { 0, 1003 } });
		PlayMode.Run(1);
		// After the owner's destroy and one frame, Unity's overloaded == reports the destroyed
		// effect as null.
		Assert.True(dance == null);
	}

	[Fact]
	public void AnNpcJoinsAndTheCameraRailRunsFromThePlayerToItThenGivesTheCameraBack()
	{
		PlayMode.Reset();
		// The camera state is reset first, so the switch to FixedCam comes from this effect.
		CameraManager.ResetCamera();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		Session.AvatarID = 1001;
		WorldManager.RegisterPlayer(Avatar("PlayerChar", 1001, Vector3.zero).gameObject);
		var npc = Avatar("Guide", 0, new Vector3(10, 0, 0));
		var effect = Effect();
		effect.ManualStart = true;
		var rail = new GameObject("Rail").AddComponent<AvatarEffectCameraBaseInternal>();
		rail.transform.SetParent(effect.transform);
		(rail.Duration, rail.EndAvatar, rail.StartTarget, rail.EndTarget, rail.TrackRotation) = (1, AvatarParticipants.Reciever, HumanBodyBones.Head, HumanBodyBones.Head, false);

		effect.TriggerNPCEntry(npc.transform);
		PlayMode.Run(3);
		Assert.Equal(CameraType.FixedCam, CameraManager.CurrentCameraType);
		float early = CameraManager.FixedTransform.position.x;
		// The rail moves the camera toward the NPC at x 10 within its 1-second Duration.
		Assert.True(PlayMode.RunUntil(() => CameraManager.FixedTransform.position.x > early + 2, 60));
		// The height is held at 2.5, while both heads sit at y 1.5.
		Assert.Equal(2.5f, CameraManager.FixedTransform.position.y, 2);
		Assert.True(PlayMode.RunUntil(() => effect == null, 120));
		// Once the effect is gone, the player camera is back.
		Assert.Equal(CameraType.PlayerCam, CameraManager.CurrentCameraType);
	}
}
