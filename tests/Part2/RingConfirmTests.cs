using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Another player's two-person gesture waits in its ring; when the local player walks into it, the ring goes and a
// confirm asks whether to play it with that player; Play sends the entry to the gesture's owner.
[Collection("PlayMode")]
public class RingConfirmTests
{
	[Fact]
	public void WalkingIntoAnotherPlayersRingAsksToPlayWithThem()
	{
		PlayMode.Reset();
		Resources.Register("Prefabs/ClipRing", new GameObject("ClipRing"));
		Part2Ui.Prefab(typeof(ConfirmWinBaseInternal)).SetActive(true);
		// The session's avatar ID matches `me`, which makes `me` the local player.
		Session.AvatarID = 1001;
		var me = new GameObject("PlayerChar").AddComponent<AvatarComponentBaseInternal>();
		me.enabled = false;
		me.AvatarID = 1001;
		WorldManager.RegisterPlayer(me.gameObject);
		var other = new GameObject("Other").AddComponent<AvatarComponentBaseInternal>();
		other.enabled = false;
		other.transform.position = new Vector3(20, 0, 0);
		// Registered under 1003, the ID that SpawnParameters key 0 names as the gesture's owner.
		WorldManager.avatarComponents[1003] = other;
		var hug = new GameObject("Hug").AddComponent<AvatarEffectBaseInternal>();
		(hug.Participants, hug.UsesRadius, hug.EntryRadius) = (2, true, 3);
		hug.transform.position = other.transform.position;
		hug.SpawnParameters = new Dictionary<object, object> { { 0, 1003 }, { 1, "items/96/hug.bundle" } };
		PlayMode.Run(2);
		var ring = hug.GetComponent<AvatarRingTriggerBaseInternal>();
		Assert.NotNull(ring);
		// Before the player enters, the confirm is still empty. A null text counts as empty.
		Assert.Equal("", ConfirmWinBaseInternal.Instance.ContentText.text ?? "");

		// At x = 17 the player is 3 from the gesture at x = 20, which is exactly the entry radius
		// of 3.
		me.transform.position = new Vector3(17, 0, 0);
		PlayMode.Run(2);
		// Entering removes the ring through Unity's destroyed-object equality.
		Assert.True(ring == null);
		Assert.Equal(("AvatarEffectPlayCconfirm", "ButtonPlay"), (ConfirmWinBaseInternal.Instance.ContentText.text, ConfirmWinBaseInternal.Instance.OKBtnText.text));
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();   // TriggerEntry: AvatarEffect_Enter goes out through the network layer
		Assert.False(hug.Started);   // it starts when the owner's AvatarEffect_Confirm comes back
	}
}
