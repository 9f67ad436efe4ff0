using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A wandering NPC placed in a region: it loads its body and walks about its start point, staying within its wander distance.
[Collection("PlayMode")]
public class WanderingNPCTests
{
	[Fact]
	public void NpcWalksAboutWithinItsWanderDistance()
	{
		PlayMode.Reset();
		Random.InitState(3); // the wander targets are random: one fixed walk
		// The body for AvatarBodyID 1001 is fetched from the test server.
		App.AppBootstrap.BaseUrl = Host.Server + "/worldapi";
		var npc = new GameObject("Shopkeeper");
		npc.transform.position = new Vector3(50, 0, 50);
		npc.AddComponent<CharacterController>();
		var wander = npc.AddComponent<WanderingNPCBaseInternal>();
		wander.AvatarBodyID = 1001;
		wander.MaxWanderDistance = 5;
		wander.MoveSpeed = 3;
		PlayMode.Run(600);
		Assert.NotEqual(new Vector3(50, 0, 50), npc.transform.position);
		// MaxWanderDistance is 5, plus one unit of slack for the step that reaches a target.
		Assert.True(Vector3.Distance(new Vector3(50, 0, 50), npc.transform.position) < 6);
		Assert.True(Vector3.Distance(wander.StartPosition, wander.TargetPosition) <= 5);
	}
}
