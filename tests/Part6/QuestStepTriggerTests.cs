using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Quest step triggers as a quest step starts them (StartRunning): a visit to a listed region, and the private room's
// theme set by the step. (The Lua-script step is run in Part3/LuaScriptingRuntimeTests.)
[Collection("PlayMode")]
public class QuestStepTriggerTests
{
	static System.Func<bool?> Start(Startable step)
	{
		bool? result = null;
		step.StartRunning(ok => result = ok);
		return () => result;
	}

	static void Load(int region)
	{
		WorldManager.SetCurrentBackgroundById(region, 0, false);
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == region && !WorldManager.LoadingInProgress, 600);
	}

	[Fact]
	public void RoomVisitStepEndsOnceTheListedRegionWasVisited()
	{
		UIHost.LogIn();
		WorldManager.pendingIds.Clear();   // as a fresh session, that came from no region yet
		var step = new GameObject("Visit the garden").AddComponent<StartableRoomVisitBaseInternal>();
		step.BackgroundID = 22;
		Assert.False(step.gameObject.activeSelf);
		var result = Start(step);
		Assert.True(step.gameObject.activeSelf);
		Load(21);
		PlayMode.Run(Constants.FrameCheckInterval * 2);
		Assert.Null(result());
		Load(22);
		Load(23);
		PlayMode.RunUntil(() => result() != null, 300);
		Assert.True(result());
		Assert.False(step.gameObject.activeSelf);
	}

	[Fact]
	public void ThemeChangeStepGivesThePrivateRoomTheStepsTheme()
	{
		UIHost.LogIn();
		PlayerPrefs.DeleteKey("LastThemeForPrivateRoom");
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, "themer6", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		var step = new GameObject("Theme").AddComponent<StartableThemeChangeBaseInternal>();
		step.ThemeID = 7;
		var noRoom = Start(step);
		PlayMode.RunUntil(() => noRoom() != null, 600);
		Assert.False(noRoom());

		Region created = null;
		AppBootstrap.CreateRoom(r => created = r, "Themer's flat", 1);   // the player's own room, made from the HUD's home button
		PlayMode.RunUntil(() => created != null, 600);
		var result = Start(step);
		PlayMode.RunUntil(() => result() != null, 600);
		Assert.True(result());
		UserRoom room = null;
		AppBootstrap.CreateRoom(r => room = r, 0u);
		PlayMode.RunUntil(() => room != null, 600);
		Assert.Equal(7, room.ThemeID);
		Assert.Equal(1, PlayerPrefs.GetInt("LastThemeForPrivateRoom"));   // the room's theme before the step, for reverting
	}
}
