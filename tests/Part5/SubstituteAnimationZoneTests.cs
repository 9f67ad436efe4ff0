/*
 * Builds two avatars whose override controllers map WalkFwd to their own clips. It calls the
 * zone's trigger methods directly, so no physics step is involved.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A zone swaps the walk clip of each avatar that enters it (as the physics engine reports its collider) and gives the old clip back on exit.
[Collection("PlayMode")]
public class SubstituteAnimationZoneTests
{
	/// <summary>
	/// The avatar component is disabled. The returned collider is what the zone receives as the
	/// entering object.
	/// </summary>
	static (Collider, AnimatorOverrideController) Avatar(string name, AnimationClip walk)
	{
		var avatar = new GameObject(name);
		var animator = avatar.AddComponent<Animator>();
		var controller = new AnimatorOverrideController();
		controller["WalkFwd"] = walk;
		animator.runtimeAnimatorController = controller;
		avatar.AddComponent<AvatarComponentBaseInternal>().enabled = false;
		avatar.AddComponent<AvatarAnimatorBaseInternal>();
		return (avatar.AddComponent<CapsuleCollider>(), controller);
	}

	[Fact]
	public void AvatarsInsideWalkWithTheZonesClipAndGetTheirOwnBackOnExit()
	{
		PlayMode.Reset();
		var zone = new GameObject("Ice").AddComponent<SubstituteAnimationZoneBaseInternal>();
		zone.WalkMale = new AnimationClip { name = "Slide" };
		var (ann, _) = Avatar("Ann", new AnimationClip { name = "Stroll" });
		var (bob, _) = Avatar("Bob", new AnimationClip { name = "March" });
		PlayMode.Run(2);
		AnimationClip Walk(Collider c) => ((AnimatorOverrideController)c.GetComponent<Animator>().runtimeAnimatorController)["WalkFwd"];

		zone.OnTriggerEnter(ann);
		zone.OnTriggerEnter(bob);
		Assert.Equal(("Slide", "Slide"), (Walk(ann).name, Walk(bob).name));
		zone.OnTriggerExit(ann);
		// Ann's exit restores only her own Stroll while Bob keeps Slide, so the zone keeps each
		// avatar's old clip apart.
		Assert.Equal(("Stroll", "Slide"), (Walk(ann).name, Walk(bob).name));
	}
}
