using App;
using UnityEngine;
using Xunit;

// The host gate: the login scene records the page the client runs on; blocked portals are named by their host.
[Collection("PlayMode")]
public class PlatformChecksTests
{
	[Fact]
	public void BlockedPortalsAreKnownByTheirPageUrl()
	{
		try
		{
			// Initialize reads the page URL, so it runs again for each URL.
			foreach (var (url, blocked) in new[] { ("https://www.gamejolt.com/games/space", true), ("https://kanogames.com/play", true), ("https://telnelia.com/play", false) })
			{
				Application.absoluteURL = url;
				PlatformChecks.Initialize();
				Assert.Equal(blocked, PlatformChecks.IsBlockedHost());
				Assert.Equal(!blocked, PlatformChecks.IsTelneliaHost());
				// Blocked hosts are recorded but still allowed to run.
				Assert.True(PlatformChecks.IsAllowedToRun());
			}
			Application.absoluteURL = "https://pacogame.com/space";
			PlatformChecks.Initialize();
			Assert.False(PlatformChecks.IsNotPacoGame());
		}
		finally
		{
			// Reset and read again, so later tests don't see the last host.
			Application.absoluteURL = "";
			PlatformChecks.Initialize();
		}
	}
}
