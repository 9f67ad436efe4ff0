/*
 * Logs in through Host and builds a LoadingWinBaseInternal, then loads regions with
 * WorldManager.LoadWorld. Each load waits frame by frame until the manager is idle and the current
 * world has the requested ID. One test loads regions 22 and 21 in turn. One checks that
 * ChangeBackground during a pending load leaves the player where it was. One runs
 * SceneLoader.LoadScene on a region 999 path through a coroutine executor and expects an error
 * text and no callback.
 */
using App;
using UnityEngine.StandIn;
using Xunit;

// A region's scene loaded by the world manager through SceneLoader.LoadScene, as a teleport does it.
[Collection("PlayMode")]
public class RegionLoadingTests
{
	[Fact]
	public void EachRegionsSceneDescriptionIsLoadedAndItsLandmarksBecomeTheWorlds()
	{
		Host.Login();
		var win = UIBlank.Build<LoadingWinBaseInternal>();
		foreach (var (id, landmark) in new[] { (22, "Gate"), (21, "Spawn") })
		{
			WorldManager.LoadWorld(id, 0, true);
			// Waiting for both idle and the requested ID keeps a pass from succeeding on the
			// previous region's state.
			PlayMode.RunUntil(() => !WorldManager.IsBusy() && WorldManager.GetCurrent()?.ID == id, 600);
			// Landmarks[0] is the first landmark of the loaded scene: Gate for 22, Spawn for 21.
			Assert.Equal(landmark, WorldManager.Landmarks[0].Name);
			Assert.False(win.LoadingSceneObj.activeSelf);
		}
	}

	[Fact]
	public void AMoveToAnotherRegionRefusedDuringALoadDoesNotPlaceThePlayerWhenThatLoadEnds()
	{
		Host.Login();
		UIBlank.Build<LoadingWinBaseInternal>();
		var (playerChar, _) = Host.Player();
		WorldManager.LoadWorld(22, 0, true);
		WorldManager.ChangeBackground(21, new UnityEngine.Vector3(40, 0, 40), UnityEngine.Quaternion.identity); // refused: a load is pending
		// The wait's result is asserted here, so a load that never ends fails at this point
		// instead of reaching the position check.
		Assert.True(PlayMode.RunUntil(() => !WorldManager.IsBusy() && WorldManager.GetCurrent()?.ID == 22, 600));
		// (40, 0, 40) is where the refused move would have put the player.
		Assert.NotEqual(new UnityEngine.Vector3(40, 0, 40), playerChar.transform.position);
	}

	[Fact]
	public void AMissingSceneFileIsReportedAndNothingCompletes()
	{
		Host.Login();
		var win = UIBlank.Build<LoadingWinBaseInternal>();
		bool completed = false;
		var run = CoRoutineExecutorBaseInternal.Build("Test");
		// The callback only sets a flag, so completed tells whether it ever ran.
		run.RunRoutine(SceneLoader.LoadScene(AppBootstrap.GetAssetUrl("regions/999/scene.xml"), d => completed = true));
		// Waits up to 300 frames for any text in the info field before checking it.
		PlayMode.RunUntil(() => win.LoadingSceneInfo.text != "", 300);
		Assert.Equal("Scene File Missing", win.LoadingSceneInfo.text);
		Assert.False(completed);
	}
}
