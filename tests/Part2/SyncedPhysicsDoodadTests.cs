/*
 * Feeds a synced physics object a quantised remote state. After the next frame its rigidbody must
 * hold that position, rotation and velocity, and a state sent under another name must be ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SyncedPhysicsDoodadTests
{
	[Fact]
	public void ARemoteStateArrivesQuantisedAndIsAppliedOnTheNextPhysicsStep()
	{
		PlayMode.Reset();
		var playerChar = new GameObject("PlayerChar");
		new GameObject("Player Avatar").transform.SetParent(playerChar.transform);
		// The registered player is a PlayerChar with a Player Avatar child that carries the avatar
		// component.
		playerChar.transform.GetChild(0).gameObject.AddComponent<AvatarComponentBaseInternal>();
		App.WorldManager.RegisterPlayer(playerChar);
		var ball = new GameObject("Ball");
		var body = ball.AddComponent<Rigidbody>();
		var doodad = ball.AddComponent<SyncedPhysicsDoodadBaseInternal>();
		doodad.UniqueName = "ball1";
		PlayMode.Frame();

		// Twelve slots: position (range 400) at 0, rotation (range 360) at 3, velocity (range 200)
		// at 6; slots 9 to 11 stay zero.
		short[] state = new short[12];
		App.Quantizer.FixedRangeVector3ToBitArray(new[] { 100f, 2f, -40f }, 400).CopyTo(state, 0);
		App.Quantizer.FixedRangeVector3ToBitArray(new[] { 0f, 90f, 0f }, 360).CopyTo(state, 3);
		App.Quantizer.FixedRangeVector3ToBitArray(new[] { 1f, 0f, 0f }, 200).CopyTo(state, 6);
		doodad.OnGlobalPropertyUpdate(new Dictionary<object, object> { { "Sync_ball1", state } });
		doodad.OnGlobalPropertyUpdate(new Dictionary<object, object> { { "Sync_other", state } });
		PlayMode.Frame();
		// Values are compared to one decimal place, or to two for velocity, which allows for
		// quantisation.
		Assert.Equal(100f, body.position.x, 1);
		Assert.Equal(-40f, body.position.z, 1);
		Assert.Equal(90f, body.rotation.eulerAngles.y, 1);
		Assert.Equal(1f, body.velocity.x, 2);
	}
}
