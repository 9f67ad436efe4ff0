using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A browser surface in a region, driven from its Lua script: pages load from the web into the surface's simple web view; Back and Forward walk the history.
[Collection("PlayMode")]
public class BrowserSurfaceTests
{
	/// <summary>
	/// A page counts as shown once its text has been drawn through GUI.
	/// </summary>
	static bool Shows(string text) => GUI.Drawn.Any(c => c.Text == text);

	[Fact]
	public void ScriptOpensPagesAndWalksBackAndForward()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		string site = Host.Server + "/worldapi/page?name=";
		var screen = new GameObject("Screen");
		screen.AddComponent<BrowserSurfaceBaseInternal>().URL = site + "welcome";
		var runtime = Host.Script(screen, "local b = Space.Host.ExecutingObject.Browser\nfunction news() b.SetURL('" + site + "news') end\nfunction back() b.Back() end\nfunction fwd() b.Forward() end");
		Assert.True(PlayMode.RunUntil(() => Shows("Welcome"), 300));
		runtime.CallScriptFunction("news");
		Assert.True(PlayMode.RunUntil(() => Shows("News") && Shows("The plaza reopens."), 300));
		runtime.CallScriptFunction("back");
		Assert.True(PlayMode.RunUntil(() => Shows("Welcome"), 300));
		runtime.CallScriptFunction("fwd");
		Assert.True(PlayMode.RunUntil(() => Shows("News"), 300));
		// Pace is static, so it is turned off again for later tests.
		PlayMode.Pace = false;
	}

	// A page opened on another client reaches only the same surface, and only when it is networked; with browser surfaces off in the settings nothing loads.
	[Fact]
	public void SharedPageOpensOnlyOnTheSameNetworkedSurface()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		string site = Host.Server + "/worldapi/page?name=";
		// While the setting is off for 30 frames, the surface loads nothing.
		GlobalSettings.EnabledBrowserSurface = false;
		var screen = new GameObject("Screen").AddComponent<BrowserSurfaceBaseInternal>();
		screen.URL = site + "welcome";
		PlayMode.Run(30);
		GlobalSettings.EnabledBrowserSurface = true;
		Assert.Null(screen.GetComponent<ScreenPage>());
		// Entry 1 names the surface by object name plus position. "Other" makes the second message
		// name a different surface.
		var news = new System.Collections.Generic.Dictionary<object, object> { { 0, site + "news" }, { 1, "Screen" + screen.transform.position } };
		// This message arrives while the surface is not networked, so it is ignored.
		screen.OnRecieveMessage("browsersurface", news);
		screen.Networked = true;
		// The surface is networked now, but the message names another surface, so it is ignored.
		screen.OnRecieveMessage("browsersurface", new System.Collections.Generic.Dictionary<object, object> { { 0, site + "news" }, { 1, "Other" + screen.transform.position } });
		PlayMode.Run(30);
		Assert.Null(screen.GetComponent<ScreenPage>());
		// Only the same message sent again after Networked is set opens the page.
		screen.OnRecieveMessage("browsersurface", news);
		Assert.True(PlayMode.RunUntil(() => Shows("News"), 300));
		PlayMode.Pace = false;
	}
}
