/*
 * Builds bare vehicles with a box collider, a rigidbody, no wheels or hover points, and user input
 * ignored. It then drives them through clicks, timers and network messages, with a signed-in
 * player who has a camera. The tests check getting on and off, the fixed time step while riding,
 * despawn timing for the user's own vehicles, and how another player's vehicle follows its
 * messages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class VehicleRideTests
{
	static ModularVehicleBaseInternal Car(string name)
	{
		var car = new GameObject(name);
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>();
		var vehicle = car.AddComponent<ModularVehicleBaseInternal>();
		vehicle.Wheels = new ModularWheel[0];
		vehicle.CoreForces = new ModularForce();
		vehicle.BoatForces = new ModularBoat();
		vehicle.HoverPoints = new ModularHover[0];
		vehicle.IgnoreUserInput = true;
		return vehicle;
	}

	static (GameObject, AvatarComponentBaseInternal) Player()
	{
		Host.Login();
		return Host.PlayerWithCamera();
	}

	[Fact]
	public void AClickRidesTheVehicleAnotherCarWaitsAndASecondClickGetsOff()
	{
		var (playerChar, component) = Player();
		var car = Car("Car");
		var van = Car("Van");
		car.transform.position = new Vector3(10, 0, 0);
		PlayMode.Run(2);
		car.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.True(car.IsPlayerDriver);
		// Boarding moves the player to the car at (10,0,0) and switches physics to 60 steps a
		// second.
		Assert.Equal(new Vector3(10, 0, 0), playerChar.transform.position);
		Assert.Equal(1f / 60f, Time.fixedDeltaTime, 5);
		van.GetComponent<ClickableBaseInternal>().InvokeClick();
		van.ForceActivation();
		// While the player rides the car, clicking the van and forcing its activation does not
		// make the player its driver.
		Assert.False(van.IsPlayerDriver);
		car.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.False(car.IsPlayerDriver);
		Assert.True(component.Controller.CanMove);
		Assert.Equal(0.02f, Time.fixedDeltaTime);
		// Getting off lets the player move again, puts the fixed step back at 0.02 and releases
		// the world lock.
		Assert.False(App.WorldManager.GetLock().Locked);
	}

	[Fact]
	public void AVehicleTheUserSpawnedGoesUnused90sOr10sAfterTheRide()
	{
		Player();
		var unused = Car("Unused");
		var ridden = Car("Ridden");
		// Both vehicles sit on a channel of the session's avatar, so they count as spawned by the
		// user.
		unused.Channel = ridden.Channel = new MessageChannel { PlayerID = Session.AvatarID, Channel = 7 };
		PlayMode.Pace = false;
		PlayMode.Run(2);
		ridden.GetComponent<ClickableBaseInternal>().InvokeClick();
		// Each frame now advances one second: a 60-second ride, then 5 and 10 seconds after
		// getting off.
		PlayMode.Step = 1f;
		PlayMode.Run(60);
		ridden.GetComponent<ClickableBaseInternal>().InvokeClick();
		PlayMode.Run(5);
		Assert.True(unused != null && ridden != null);
		PlayMode.Run(10);
		// Fifteen seconds after the ride, the ridden car is gone. The unused one has stood about
		// 75 seconds and remains.
		Assert.True(unused != null && ridden == null);
		PlayMode.Run(20);
		// Twenty more seconds take the unused car past 90. The step goes back to 1/30 before the
		// last assert.
		PlayMode.Step = 1f / 30f;
		Assert.True(unused == null);
	}

	[Fact]
	public void AnotherPlayersVehicleFollowsTheNetworkIgnoresClicksWhileDrivenAndDespawnsOnRequest()
	{
		Player();
		var taxi = Car("Taxi");
		var channel = new MessageChannel { PlayerID = 1003, Channel = 9 };
		taxi.Channel = channel;
		PlayMode.Run(2);
		float[] zero = { 0, 0, 0 };
		// Key 0 is the channel, 1 the position and 2 the rotation. Keys 3 and 4 carry zero
		// vectors.
		taxi.OnRecieveMessage("VehiclePosition", new Dictionary<object, object> { { 0, (byte[])channel }, { 1, new float[] { 4, 0, 0 } }, { 2, new float[] { 0, 0, 0, 1 } }, { 3, zero }, { 4, zero } });
		Assert.True(PlayMode.RunUntil(() => Vector3.Distance(taxi.transform.position, new Vector3(4, 0, 0)) < 0.1f, 300));
		taxi.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.False(taxi.Active);
		// A vehicle another player drives ignores the click and stays locked.
		Assert.True(taxi.Locked);
		taxi.OnRecieveMessage("DeactivateVehicle", new Dictionary<object, object> { { 0, (byte[])channel }, { 1, 1003 } });
		Assert.False(taxi.Locked);
		taxi.OnRecieveMessage("VehicleDespawn", new Dictionary<object, object> { { 0, (byte[])new MessageChannel { PlayerID = 1004, Channel = 9 } }, { 1, 1004 } });
		PlayMode.Run(1);
		// A despawn from player 1004, who does not own the channel, is ignored.
		Assert.True(taxi != null);
		taxi.OnRecieveMessage("VehicleDespawn", new Dictionary<object, object> { { 0, (byte[])channel }, { 1, 1003 } });
		PlayMode.Run(1);
		Assert.True(taxi == null);
	}
}
