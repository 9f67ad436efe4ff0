using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A region script teleports the player's avatar into another region: the world manager loads it from the server, then
// the avatar is put at the given place; by region alone the region is loaded.
[Collection("PlayMode")]
public class AvatarRegionTeleportTests
{
	[Fact]
	public void ScriptTeleportsThePlayerIntoAnotherRegion()
	{
		Host.Login();
		UIBlank.Build<LoadingWinBaseInternal>();
		// The test starts in region 21 so that each teleport is a change of region.
		WorldManager.Deserialise(21, 0, true);
		PlayMode.RunUntil(() => !WorldManager.IsBusy(), 600);
		var (player, avatar) = Host.PlayerWithCamera();
		avatar.Player = true;
		var runtime = Host.Script(new GameObject("Stage"), @"
local av = Space.Host.GetReference('me').Avatar
function garden() av.Teleport(22, Vector.New(2, 0, 3), Quaternion.Euler(0, 90, 0)) end
function plaza() av.Teleport(21) end", new SGameObjectReference { Name = "me", Reference = avatar.gameObject });
		// The script gets a few frames to start before its functions are called.
		PlayMode.Run(3);
		runtime.CallScriptFunction("garden");
		Assert.True(PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 22 && !WorldManager.IsBusy(), 600));
		Assert.Equal(new Vector3(2, 0, 3), player.transform.position);
		Assert.Equal(90f, player.transform.eulerAngles.y, 3);
		// With a region only, just the load of region 21 is checked, not a position.
		runtime.CallScriptFunction("plaza");
		Assert.True(PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 21 && !WorldManager.IsBusy(), 600));
	}
}
