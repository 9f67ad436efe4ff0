using ValviVik.PlayerAPI;
using Xunit;

// The player scripting API's World: after logging in to region 21 (owned by 1001) the region owner is that player.
[Collection("PlayMode")]
public class WorldApiTests
{
	[Fact]
	public void RegionOwnerIsTheOwnerNotTheRegion()
	{
		Host.Login();
		// RunUntil allows up to 600 frames for region 21 to become current.
		App.WorldManager.Deserialise(21, 0, false);
		UnityEngine.StandIn.PlayMode.RunUntil(() => App.WorldManager.GetCurrent()?.ID == 21, 600);
		// The owner's ID (1001) is expected, not the region's (21).
		Assert.Equal(1001, World.RegionOwner.ID);
	}

	// A script's world objects: each is a new scene object that moves and turns as the script sets it.
	[Fact]
	public void WorldObjectsMoveAndTurnOnTheirOwn()
	{
		UnityEngine.StandIn.PlayMode.Reset();
		var a = WorldObject.Create();
		var b = WorldObject.Create();
		a.Location = new ValviVik.PlayerAPI.Position(1, 2, 3);
		b.PositionX = 5;
		b.RotationY = 90;
		Assert.Equal(2f, a.Location.Y);
		// Setting PositionX alone moves only x; y and z stay 0.
		Assert.Equal(new UnityEngine.Vector3(5, 0, 0), b._item.transform.position);
		Assert.Equal(90f, b.RotationY, 3);
		// Turning b leaves a's rotation at 0: each object has its own scene transform.
		Assert.Equal(0f, a.RotationY, 3);
	}
}
