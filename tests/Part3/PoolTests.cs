/*
 * Checks a pool trigger against an avatar whose Animator runs an override controller. Entering
 * swaps the "walking" clip for the pool's Swim clip. A spawned copy of the splash template then
 * follows the player at the pool's surface. Leaving puts the original clip back and, a couple of
 * frames later, the splash copy is gone.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A pool placed in a region: an avatar wading in swims (walk and idles swapped), gets a splash that follows it, and walks again on leaving.
[Collection("PlayMode")]
public class PoolTests
{
	[Fact]
	public void AvatarEnteringSwimsWithASplashAndWalksAgainOnLeaving()
	{
		PlayMode.Reset();
		var player = new GameObject("PlayerChar");
		var body = new GameObject("Body");
		body.transform.SetParent(player.transform);
		var avatar = body.AddComponent<AvatarComponentBaseInternal>();
		// With the avatar component disabled its own updates don't run, so the pool and the
		// animator component decide the clip.
		avatar.enabled = false;
		var walk = new AnimationClip();
		var ctl = new AnimatorOverrideController();
		ctl["walking"] = walk;
		body.AddComponent<Animator>().runtimeAnimatorController = ctl;
		var anim = body.AddComponent<AvatarAnimatorBaseInternal>();
		anim.InitialiseOnStartup = true;
		var feet = player.AddComponent<CapsuleCollider>();

		var pool = new GameObject("Pool").AddComponent<PoolBaseInternal>();
		pool.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
		pool.Swim = new AnimationClip();
		pool.SwimIdle = new AnimationClip();
		pool.SplashTemplate = new GameObject("Splash");
		pool.BigSplashTemplate = new GameObject("BigSplash");
		// Two frames let the pool and animator components start before the trigger is fired by
		// hand.
		PlayMode.Run(2);

		pool.OnTriggerEnter(feet);
		// The test keeps this controller instance, so the later check on the same instance shows
		// that leaving restores the clip in place.
		var current = (AnimatorOverrideController)body.GetComponent<Animator>().runtimeAnimatorController;
		Assert.Same(pool.Swim, current["walking"]);
		player.transform.position = new Vector3(2, 3, 3);
		PlayMode.Run(2);
		Assert.NotNull(GameObject.Find("Splash(Clone)"));
		// The x and z follow the player while y comes from the pool. Its collider is 1 high and
		// centred at 0, so its top is at 0.5, and the player at (2, 3, 3) gives (2, 0.5, 3).
		Assert.Equal(new Vector3(2, 0.5f, 3), GameObject.Find("Splash(Clone)").transform.position);

		pool.OnTriggerExit(feet);
		Assert.Same(walk, current["walking"]);
		// The frames run before the check, so the splash copy doesn't have to disappear at the
		// moment of exit.
		PlayMode.Run(2);
		Assert.Null(GameObject.Find("Splash(Clone)"));
	}
}
