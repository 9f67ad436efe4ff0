/*
 * Calls OnAnimatorIK by SendMessage, as the animator's IK pass would, and reads the goals back
 * from the animator. The single-goal task is checked while inactive, then active with a fixed
 * target, then following a target transform. The multi-goal task is checked setting named goals
 * and leaving a cleared goal alone.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class AvatarIKTests
{
	[Fact]
	public void IKTaskPutsItsGoalOnTheTargetDuringTheIKPass()
	{
		PlayMode.Reset();
		var avatar = new GameObject("Avatar");
		var animator = avatar.AddComponent<Animator>();
		var task = avatar.AddComponent<AvatarIKTaskBaseInternal>();
		task.Goal = AvatarIKGoal.RightHand;
		task.Weight = 0.7f;
		task.Target = new Vector3(1, 2, 3);
		task.RotationGoal = true;

		avatar.SendMessage("OnAnimatorIK", 0);
		// The task starts inactive, so nothing is written and the goal keeps its zero default.
		Assert.Equal(Vector3.zero, animator.GetIKPosition(AvatarIKGoal.RightHand));

		task.Active = true;
		avatar.SendMessage("OnAnimatorIK", 0);
		Assert.Equal(new Vector3(1, 2, 3), animator.GetIKPosition(AvatarIKGoal.RightHand));

		var handle = new GameObject("Handle");
		handle.transform.position = new Vector3(4, 0, 1);
		handle.transform.rotation = Quaternion.Euler(0, 90, 0);
		task.TargetTransform = handle.transform;
		avatar.SendMessage("OnAnimatorIK", 0);
		// Once a target transform is set, it is expected to take over from the fixed Target, and
		// with RotationGoal on, its 90 degree yaw is copied too.
		Assert.Equal(new Vector3(4, 0, 1), animator.GetIKPosition(AvatarIKGoal.RightHand));
		Assert.Equal(90f, animator.GetIKRotation(AvatarIKGoal.RightHand).eulerAngles.y, 3);
	}

	[Fact]
	public void MultiTaskAppliesNamedGoalsUntilCleared()
	{
		PlayMode.Reset();
		var avatar = new GameObject("Avatar");
		var animator = avatar.AddComponent<Animator>();
		var multi = avatar.AddComponent<AvatarIKMultiTask>();
		multi.SetIKGoal("LeftFoot", new IKGoal { PositionGoal = true, PositionStrength = 1, PositionTarget = new Vector3(0, -1, 0) });
		multi.SetIKGoal("RightHand", new IKGoal { PositionGoal = true, PositionStrength = 1, PositionTarget = new Vector3(2, 1, 0) });
		avatar.SendMessage("OnAnimatorIK", 0);
		Assert.Equal(new Vector3(0, -1, 0), animator.GetIKPosition(AvatarIKGoal.LeftFoot));
		Assert.Equal(new Vector3(2, 1, 0), animator.GetIKPosition(AvatarIKGoal.RightHand));

		multi.ClearIKGoal("RightHand");
		// A known value is written after clearing, so an unchanged read shows the cleared goal no
		// longer writes anything.
		animator.SetIKPosition(AvatarIKGoal.RightHand, Vector3.one);
		avatar.SendMessage("OnAnimatorIK", 0);
		Assert.Equal(Vector3.one, animator.GetIKPosition(AvatarIKGoal.RightHand));
	}
}
