/*
 * Exercises a click-driven lift whose car is rotated -90 about x and whose height is 20. After 300
 * frames the lift must be moving with L1 still at x 0. After 340 more it must have stopped with
 * the car at y 20 and the player at 20.5, keeping the 0.5 it stood above the car's start, and L1
 * at negative x.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A two-floor lift placed in a region: its call control cycles floors on a click, the car carries the local player up and the doors open at the top.
[Collection("PlayMode")]
public class SollavexLiftTests
{
	[Fact]
	public void ClickSendsTheCarUpCarryingThePlayerAndOpensTheDoors()
	{
		PlayMode.Reset();
		var player = new GameObject("PlayerChar");
		player.transform.position = new Vector3(0, 0.5f, 0);
		var avatar = player.AddComponent<AvatarComponentBaseInternal>();
		avatar.enabled = false;
		// Disabling the avatar and its controller keeps their own updates from moving the player
		// during the ride.
		avatar.Controller = player.AddComponent<AvatarControllerBaseInternal>();
		avatar.Controller.enabled = false;

		var car = new GameObject("Car");
		car.transform.rotation = Quaternion.Euler(-90, 0, 0);
		car.AddComponent<BoxCollider>();
		var lift = new GameObject("Lift").AddComponent<SollavexElevatorBaseInternal>();
		lift.Elevator = car.AddComponent<ElevatorFloorBaseInternal>();
		lift.ElevatorHeight = 20;
		lift.L1 = new GameObject("L1"); lift.L2 = new GameObject("L2"); lift.R1 = new GameObject("R1"); lift.R2 = new GameObject("R2");
		var control = new GameObject("Button").AddComponent<SollavexElevatorControlBaseInternal>();
		control.Elevator = lift;
		control.Behaviour = SollavexElevatorControlBaseInternal.ElevatorBehaviour.CycleFloors;
		PlayMode.Run(2);
		Assert.False(lift.LiftMoving);

		control.GetComponent<ClickableBaseInternal>().InvokeClick();
		PlayMode.Run(300);
		Assert.True(lift.LiftMoving);
		Assert.Equal(0f, lift.L1.transform.position.x);
		PlayMode.Run(340);
		Assert.False(lift.LiftMoving);
		// Precision 3 lets the checks on the end heights pass despite small float error from the
		// frame-by-frame travel.
		Assert.Equal(20f, car.transform.position.y, 3);
		Assert.Equal(20.5f, player.transform.position.y, 3);
		Assert.True(lift.L1.transform.position.x < 0);
	}
}
