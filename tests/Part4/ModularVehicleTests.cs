/*
 * Drives a one-wheel modular vehicle with user input ignored and a forced vertical input. Once
 * activated with the player as driver, its wheel collider's motor torque is expected to take the
 * input's sign, -500 or 500, and to drop to zero when the input returns to zero.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ModularVehicleTests
{
	[Theory]
	[InlineData(-1f, -500f)]
	[InlineData(1f, 500f)]
	public void DrivenVehicleTurnsItsWheelsWithTheThrottlesDirection(float throttle, float torque)
	{
		PlayMode.Reset();
		Session.AvatarID = 1001;
		App.AppBootstrap.BaseUrl = Host.Server + "/worldapi";
		Host.PlayerWithCamera();
		var car = new GameObject("Car");
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>();
		var wheel = new GameObject("Wheel");
		wheel.transform.SetParent(car.transform);
		var vehicle = car.AddComponent<ModularVehicleBaseInternal>();
		// The wheel is marked for both forward and backward drive, so both throttle signs reach
		// it.
		vehicle.Wheels = new[] { new ModularWheel { WheelCollider = wheel.AddComponent<WheelCollider>(), Forward = true, Backward = true } };
		vehicle.CoreForces = new ModularForce();
		vehicle.BoatForces = new ModularBoat();
		vehicle.HoverPoints = new ModularHover[0];
		// With user input ignored, ForceVerticalInput alone sets the throttle.
		vehicle.IgnoreUserInput = true;
		vehicle.ForceVerticalInput = throttle;
		PlayMode.Frame();
		vehicle.ForceActivation();
		PlayMode.Run(3);
		Assert.True(vehicle.IsPlayerDriver);
		Assert.Equal(torque, vehicle.Wheels[0].WheelCollider.motorTorque);
		vehicle.ForceVerticalInput = 0;   // throttle released: the wheels stop driving
		PlayMode.Run(3);
		Assert.Equal(0f, vehicle.Wheels[0].WheelCollider.motorTorque);
	}
}
