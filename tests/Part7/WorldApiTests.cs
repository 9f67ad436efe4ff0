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
		App.WorldManager.Deserialise(21, 0, false);
		UnityEngine.StandIn.PlayMode.RunUntil(() => App.WorldManager.GetCurrent()?.ID == 21, 600);
		Assert.Equal(1001, World.RegionOwner.ID);
	}
}
