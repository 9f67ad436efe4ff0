using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The server-driven IMGUI markup on a simple web view: each teleport tag is a button that loads its region.
[Collection("PlayMode")]
public class DynUITests
{
	[Fact]
	public void TeleportButtonsLoadTheirRegion()
	{
		Host.Login();
		UIBlank.Build<LoadingWinBaseInternal>();
		// Region 21 is loaded first, so each button starts from a settled region.
		WorldManager.Deserialise(21, 0, true);   // the landing region, as the start loads it
		PlayMode.RunUntil(() => !WorldManager.IsBusy(), 600);
		var page = new GameObject("Screen").AddComponent<ScreenPage>();
		page.CopyWebpage("<vert><h2>Tours</h2><horiz><teleport dest=\"22\">Garden</teleport><teleport dest=\"21\">Plaza</teleport></horiz></vert>");
		PlayMode.Run(1);
		Assert.True(GuiInput.ClickButton("Garden"));
		// The wait covers both the new id and the end of loading, so the next click never lands
		// mid-load.
		Assert.True(PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 22 && !WorldManager.IsBusy(), 600));
		Assert.True(GuiInput.ClickButton("Plaza"));
		Assert.True(PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 21, 600));
	}
}
