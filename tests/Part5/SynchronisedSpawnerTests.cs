/*
 * Checks a spawner set up with a ball template and id 5 in two ways: two local Instantiate calls,
 * then two incoming SynchronisedSpawn messages that differ only in their spawner id. Player search
 * is switched off for the test and switched back on in finally, so later tests see it on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A networked spawner: the owner's Instantiate spawns locally on a fresh channel of its own; another client's "SynchronisedSpawn" of this spawner's id spawns a copy on the sender's channel.
[Collection("PlayMode")]
public class SynchronisedSpawnerTests
{
	[Fact]
	public void OwnSpawnsGetFreshChannelsAndAnotherClientsSpawnCopiesOnTheirChannel()
	{
		PlayMode.Reset();
		Session.AvatarID = 1001;
		App.WorldManager.allowPlayerSearch = false; // online: channels belong to their players
		try
		{
			var ball = new GameObject("Ball");
			ball.AddComponent<SynchronisedObjectBaseInternal>();
			var spawner = new GameObject("Spawner").AddComponent<SynchronisedSpawnerBaseInternal>();
			spawner.Initialise(ball, 5);
			var a = spawner.Instantiate(new Vector3(1, 0, 0), Quaternion.identity, new Dictionary<object, object> { { 10, "red" } });
			var b = spawner.Instantiate(new Vector3(2, 0, 0), Quaternion.identity);
			MessageChannel ca = a.GetComponent<SynchronisedObjectBaseInternal>().Channel, cb = b.GetComponent<SynchronisedObjectBaseInternal>().Channel;
			// The local spawn keeps the template's name with no suffix, belongs to avatar 1001,
			// and sits where it was asked to.
			Assert.Equal(("Ball", 1001u, 2f), (b.name, cb.PlayerID, b.transform.position.x));
			Assert.NotEqual(ca.Channel, cb.Channel);
			// The parameters passed to Instantiate stay on the spawned object under their keys.
			Assert.Equal("red", a.GetComponent<SynchronisedObjectBaseInternal>().SpawnParameters[10]);

			SynchronisedObjectBaseInternal[] Remote() => Object.FindObjectsOfType<SynchronisedObjectBaseInternal>().Where(o => o.Channel.PlayerID == 1003).ToArray();
			var channel = new MessageChannel { PlayerID = 1003, Channel = 9, HasSet = true };
			// Key 0 is the position, 1 the rotation (x, y, z, w), 2 the sender's channel as bytes
			// and 3 the spawner id. Id 6 is not this spawner's 5, so nothing spawns.
			spawner.OnRecieveMessage("SynchronisedSpawn", new Dictionary<object, object> { { 0, new float[] { 0, 0, 6 } }, { 1, new float[] { 0, 0, 0, 1 } }, { 2, (byte[])channel }, { 3, 6 } });
			Assert.Empty(Remote());
			spawner.OnRecieveMessage("SynchronisedSpawn", new Dictionary<object, object> { { 0, new float[] { 0, 0, 6 } }, { 1, new float[] { 0, 0, 0, 1 } }, { 2, (byte[])channel }, { 3, 5 } });
			var copy = Assert.Single(Remote());
			// The copy runs on the sender's channel 9 and at the sent position z of 6.
			Assert.Equal((9u, 6f), (copy.Channel.Channel, copy.transform.position.z));
		}
		finally { App.WorldManager.allowPlayerSearch = true; }
	}
}
