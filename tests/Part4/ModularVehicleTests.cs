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
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.AddComponent<Cinemachine.CinemachineBrain>();
		var playerChar = new GameObject("PlayerChar");
		playerChar.AddComponent<CharacterController>();
		var avatar = new GameObject("Player Avatar");
		avatar.transform.SetParent(playerChar.transform);
		var component = avatar.AddComponent<AvatarComponentBaseInternal>();
		component.Controller = playerChar.AddComponent<AvatarControllerBaseInternal>();
		component.Animator = avatar.AddComponent<AvatarAnimatorBaseInternal>();
		App.WorldManager.RegisterPlayer(playerChar);
		var car = new GameObject("Car");
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>();
		var wheel = new GameObject("Wheel");
		wheel.transform.SetParent(car.transform);
		var vehicle = car.AddComponent<ModularVehicleBaseInternal>();
		vehicle.Wheels = new[] { new ModularWheel { WheelCollider = wheel.AddComponent<WheelCollider>(), Forward = true, Backward = true } };
		vehicle.CoreForces = new ModularForce();
		vehicle.BoatForces = new ModularBoat();
		vehicle.HoverPoints = new ModularHover[0];
		vehicle.IgnoreUserInput = true;
		vehicle.ForceVerticalInput = throttle;
		PlayMode.Frame();
		vehicle.ForceActivation();
		PlayMode.Run(3);
		Assert.True(vehicle.IsPlayerDriver);
		Assert.Equal(torque, vehicle.Wheels[0].WheelCollider.motorTorque);
	}
}
