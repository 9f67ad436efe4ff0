/*
 * Places a FollowAvatar and a FollowPlayer for player 1001, moves the character twice and checks
 * both followers after two frames each time.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Region objects that follow an avatar: the local one (FollowAvatar) or a given player (FollowPlayer).
[Collection("PlayMode")]
public class FollowAvatarTests
{
	[Fact]
	public void BothFollowersKeepToTheAvatarAsItMoves()
	{
		PlayMode.Reset();
		// The session's avatar ID matches the player's, so this player is the local one.
		Session.AvatarID = 1001;
		var (playerChar, avatar) = Host.Player(1001);
		var pet = new GameObject("Pet").AddComponent<FollowAvatarBaseInternal>();
		pet.Offset = new Vector3(0, 0, -1);
		var badge = new GameObject("Badge").AddComponent<FollowPlayerBaseInternal>();
		badge.PlayerID = 1001;
		foreach (var at in new[] { new Vector3(2, 0, 3), new Vector3(-5, 1, 0) })
		{
			playerChar.transform.position = at;
			PlayMode.Run(2);
			// The pet sits at the position plus the offset, so at (2,0,3) it is at (2,0,2).
			Assert.Equal(at + new Vector3(0, 0, -1), pet.transform.position);
			Assert.Equal(at, badge.FollowTransform.position);
			Assert.True(badge.transform.position.y > at.y);
		}
	}
}
