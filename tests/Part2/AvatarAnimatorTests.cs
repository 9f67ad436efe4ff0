/*
 * Two tests build a bare animator with the controller's float and bool parameters, attach the
 * animator driver and read back what it writes. The first goes through the avatar component's
 * PlayAnimation, one locomotion update, and a fly start and stop. The second starts with no
 * controller and expects one registered in Resources to be chosen by skeleton number.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The avatar animator driver as the avatar drives it: its controller wrapped per avatar, one-off clips in the Custom
// slot, locomotion parameters zeroed 1.5 s after the last update, cloth gravity off while flying.
[Collection("PlayMode")]
public class AvatarAnimatorTests
{
	static Animator Skeleton(string name)
	{
		var animator = new GameObject(name).AddComponent<Animator>();
		// Giving each parameter a starting value puts it on the animator before the driver runs,
		// so the reads below start from zero and false.
		foreach (var p in new[] { "InputMagnitude", "InputAngle", "FloorAngle" }) animator.SetFloat(p, 0);   // the controller's parameters
		animator.SetBool("IsCrouch", false);
		animator.SetBool("IsFlying", false);
		return animator;
	}

	[Fact]
	public void AvatarPlaysClipsDrivesLocomotionAndFlies()
	{
		PlayMode.Reset();
		var animator = Skeleton("Avatar");
		animator.runtimeAnimatorController = new RuntimeAnimatorController { name = "Core" };
		var driver = animator.gameObject.AddComponent<AvatarAnimatorBaseInternal>();
		driver.InitialiseOnStartup = true;
		var avatar = animator.gameObject.AddComponent<AvatarComponentBaseInternal>();
		var cloth = new GameObject("Cape").AddComponent<Cloth>();
		cloth.transform.SetParent(animator.transform);
		// One frame runs the driver's startup, since InitialiseOnStartup is set, before any clip
		// is played.
		PlayMode.Frame();
		var wave = new AnimationClip { name = "Wave" };

		avatar.PlayAnimation(wave);
		Assert.Same(wave, ((AnimatorOverrideController)animator.runtimeAnimatorController)["Custom"]);
		driver.ProcessAvatarUpdate(0.5f, 40f, 12f, 0f, true);
		// The angle is passed as 40 and is expected back scaled by 0.01, so InputAngle should read
		// 0.4.
		float angle = 40f * 0.01f;
		Assert.Equal((0.5f, angle, 12f, true), (animator.GetFloat("InputMagnitude"), animator.GetFloat("InputAngle"), animator.GetFloat("FloorAngle"), animator.GetBool("IsCrouch")));
		driver.FlyStart();
		Assert.True(animator.GetBool("IsFlying"));
		Assert.False(cloth.useGravity);
		driver.FlyStop();
		Assert.True(cloth.useGravity);
		// No further update is sent, so InputMagnitude can only reach zero through the timeout;
		// the time check confirms that more than 1.5 s of play time passed first.
		PlayMode.RunUntil(() => animator.GetFloat("InputMagnitude") == 0f, 200);
		Assert.True(Time.time > 1.5f);
	}

	[Fact]
	public void SkeletonWithoutControllerGetsTheSkeletonsControllerWrapped()
	{
		PlayMode.Reset();
		var male = new RuntimeAnimatorController { name = "AnimatorMale" };
		Resources.Register("AnimatorMale", male);
		var animator = Skeleton("Skeleton");
		var driver = animator.gameObject.AddComponent<AvatarAnimatorBaseInternal>();
		driver.Animator = animator;

		// Skeleton 1 is expected to load the controller registered as AnimatorMale and wrap a
		// clone of it, which is why the wrapped controller's name ends in (Clone).
		driver.SetSkeleton(1);
		var wrapped = Assert.IsType<AnimatorOverrideController>(animator.runtimeAnimatorController);
		Assert.Equal("AnimatorMale(Clone)", wrapped.runtimeAnimatorController.name);
		var sit = new AnimationClip();
		driver.PlayAnimation(sit);
		Assert.Same(sit, wrapped["Custom"]);
	}
}
