using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A synchronised animator in a region: it pulls its state back to the server tick's step when it has drifted more
// than 100 ms from it, and leaves it alone otherwise.
[Collection("PlayMode")]
public class SynchronisedAnimatorTests
{
	[Fact]
	public void DriftedStateIsRealignedToTheTickAndACloseOneIsLeftAlone()
	{
		PlayMode.Reset();
		var animator = new GameObject("Windmill").AddComponent<Animator>();
		animator.gameObject.AddComponent<SynchronisedAnimatorBaseInternal>();
		// At 0.5 the state has drifted and snaps back to the tick's step, 0.
		animator.Play("Turn", 0, 0.5f);
		PlayMode.Frame();
		Assert.Equal(0f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Turn"));

		// At 0.05 the state is close enough and is left alone.
		animator.Play("Turn", 0, 0.05f);
		PlayMode.Run(3);
		Assert.Equal(0.05f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
	}
}
