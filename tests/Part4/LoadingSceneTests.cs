using App;
using UnityEngine.StandIn;
using Xunit;

// The loading screen as a region load shows it: the region's name and description and the loader's messages while its scene loads.
[Collection("PlayMode")]
public class LoadingSceneTests
{
	[Fact]
	public void EachRegionLoadShowsItsNameAndDescriptionUntilTheSceneIsIn()
	{
		UIHost.LogIn();
		var win = LoadingWinBaseInternal.Instance;
		foreach (var (id, name, text) in new[] { (21, "WELCOME PLAZA", "The landing region."), (22, "GARDEN", "A quiet garden.") })
		{
			WorldManager.Deserialise(id, 0, true);
			// Both the region and the title are awaited, because the window can still show the
			// previous region's name.
			PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == id && win.SceneName.text == name, 600);
			Assert.True(win.LoadingSceneObj.activeSelf);
			Assert.Equal((name, text), (win.SceneName.text, win.SceneDescription.text));
			// The screen closes once the scene is in.
			PlayMode.RunUntil(() => !win.LoadingSceneObj.activeSelf, 600);
			Assert.Equal("Finalising...", win.LoadingSceneInfo.text);   // the scene loader's last message
		}
	}
}
