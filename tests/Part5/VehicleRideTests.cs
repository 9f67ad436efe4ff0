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

	[Fact]
	public void AClickRidesTheVehicleAnotherCarWaitsAndASecondClickGetsOff()
	{
		Host.Login();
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
		var car = Car("Car");
		var van = Car("Van");
		car.transform.position = new Vector3(10, 0, 0);
		PlayMode.Run(2);
		car.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.True(car.IsPlayerDriver);
		Assert.Equal(new Vector3(10, 0, 0), playerChar.transform.position);
		Assert.Equal(1f / 60f, Time.fixedDeltaTime, 5);
		van.GetComponent<ClickableBaseInternal>().InvokeClick();
		van.ForceActivation();
		Assert.False(van.IsPlayerDriver);
		car.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.False(car.IsPlayerDriver);
		Assert.True(component.Controller.CanMove);
		Assert.Equal(0.02f, Time.fixedDeltaTime);
		Assert.False(App.WorldManager.GetLock().Locked);
	}
}
