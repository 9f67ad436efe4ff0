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
		return (playerChar, component);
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

	[Fact]
	public void AVehicleTheUserSpawnedGoesUnused90sOr10sAfterTheRide()
	{
		Player();
		var unused = Car("Unused");
		var ridden = Car("Ridden");
		unused.Channel = ridden.Channel = new MessageChannel { PlayerID = Session.AvatarID, Channel = 7 };
		PlayMode.Pace = false;
		PlayMode.Run(2);
		ridden.GetComponent<ClickableBaseInternal>().InvokeClick();
		PlayMode.Step = 1f;
		PlayMode.Run(60);
		ridden.GetComponent<ClickableBaseInternal>().InvokeClick();
		PlayMode.Run(5);
		Assert.True(unused != null && ridden != null);
		PlayMode.Run(10);
		Assert.True(unused != null && ridden == null);
		PlayMode.Run(20);
		PlayMode.Step = 1f / 30f;
		Assert.True(unused == null);
	}
}
