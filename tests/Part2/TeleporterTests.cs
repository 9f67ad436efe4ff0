/*
 * Registers a player and places a teleport pad at (10, 0, 0). The player stays put 0.8 m away, but
 * is moved to the destination when 0.3 m away and 1 m up.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class TeleporterTests
{
	[Fact]
	public void StandingOnThePadMovesThePlayerToTheDestinationFacingItsWay()
	{
		PlayMode.Reset();
		var playerChar = new GameObject("PlayerChar");
		var avatar = new GameObject("Player Avatar");
		avatar.transform.SetParent(playerChar.transform);
		avatar.AddComponent<AvatarComponentBaseInternal>();
		App.WorldManager.RegisterPlayer(playerChar);
		var pad = new GameObject("Pad").AddComponent<TeleportLocalBaseInternal>();
		pad.transform.position = new Vector3(10, 0, 0);
		pad.Destination = new GameObject("Dest").transform;
		pad.Destination.position = new Vector3(50, 5, 50);
		pad.Destination.rotation = Quaternion.Euler(30, 90, 0);

		playerChar.transform.position = new Vector3(10.8f, 0, 0);
		PlayMode.Frame();
		Assert.Equal(new Vector3(10.8f, 0, 0), playerChar.transform.position);

		playerChar.transform.position = new Vector3(10.3f, 1, 0);
		PlayMode.Frame();
		Assert.Equal(new Vector3(50, 5, 50), playerChar.transform.position);
		// Only the destination's yaw is applied: its 30 degree pitch comes out as 0 on the player.
		Assert.Equal(0f, playerChar.transform.rotation.eulerAngles.x, 3);
		Assert.Equal(90f, playerChar.transform.rotation.eulerAngles.y, 3);
	}
}
