/*
 * Sends SynchroDestruct on another player's channel to two copies, and checks that after a frame
 * only the copy that does not ignore destroy requests is gone. The static player search is off for
 * the test and is restored in finally.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SynchronisedDestructableTests
{
	[Fact]
	public void RemoteCopyDestroysItselfOnItsOwnersSynchroDestructUnlessItIgnoresRequests()
	{
		PlayMode.Reset();
		WorldManager.allowPlayerSearch = false;
		try
		{
			var channel = new MessageChannel { PlayerID = Session.AvatarID + 5, Channel = 9, HasSet = true };
			var copy = new GameObject("Remote Copy").AddComponent<SynchronisedDestructableBaseInternal>();
			var stubborn = new GameObject("Stubborn Copy").AddComponent<SynchronisedDestructableBaseInternal>();
			copy.Channel = stubborn.Channel = channel;
			stubborn.IgnoreDestroyRequests = true;
			PlayMode.Frame();
			var message = new VariableHashtable { { 1, (byte[])channel } };
			copy.OnRecieveMessage("SynchroDestruct", message);
			stubborn.OnRecieveMessage("SynchroDestruct", message);
			PlayMode.Frame();
			// Unity's overloaded == reports a destroyed object as null.
			Assert.True(copy == null);
			Assert.False(stubborn == null);
		}
		finally { WorldManager.allowPlayerSearch = true; }
	}
}
