/*
 * Scene sets the world's nav-mesh flag, then builds a creature with an agent and a player standing
 * at (3, 0, 0).
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class CreatureFollowTests
{
	static (CreaturePedestrian, NavMeshAgent, Transform) Scene(bool navMesh)
	{
		PlayMode.Reset();
		App.WorldManager.SceneUsingNavMesh = navMesh;
		var critter = new GameObject("Critter");
		var agent = critter.AddComponent<NavMeshAgent>();
		var walker = critter.AddComponent<CreaturePedestrian>();
		var player = new GameObject("Player").transform;
		player.position = new Vector3(3, 0, 0);
		return (walker, agent, player);
	}

	[Fact]
	public void CreatureWalksBehindAndRightOfThePlayerItFollowsAndStopsWhenTold()
	{
		var (walker, agent, player) = Scene(true);
		walker.SetFollowTarget(player, false);
		PlayMode.Frame();
		Assert.False(agent.isStopped);
		// With false as the second argument, the destination is 1.2 below and 1.5 behind the
		// player's (3, 0, 0) on x and z, giving (1.8, 0, -1.5).
		Assert.Equal(new Vector3(1.8f, 0, -1.5f), agent.destination);

		walker.SetFollowTarget(player, true);
		PlayMode.Frame();
		// With true, the destination keeps the player's x and sits 1.65 ahead on z, giving (3, 0,
		// 1.65).
		Assert.Equal(new Vector3(3, 0, 1.65f), agent.destination);
		walker.Stop();
		Assert.True(agent.isStopped);
	}

	[Fact]
	public void WithoutANavMeshTheCreatureIgnoresItsAgent()
	{
		var (walker, agent, player) = Scene(false);
		walker.SetFollowTarget(player, false);
		walker.GoToPosition(new Vector3(5, 0, 5));
		PlayMode.Frame();
		// With the flag off, neither following nor GoToPosition changes the agent, so its
		// destination stays at zero and the creature's velocity stays zero.
		Assert.Equal(Vector3.zero, agent.destination);
		Assert.Equal(Vector3.zero, walker.Velocity);
	}
}
