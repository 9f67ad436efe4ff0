/*
 * Runs the relog step with LastLoginTime set hoursSince hours before the login timestamp, and
 * reads its answer at once, with no frames run.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class StartableRelogTests
{
	static bool? Run(uint hoursSince)
	{
		PlayMode.Reset();
		PlayerPrefs.SetInt("LastLoginTime", 1000000);
		Session.LoginWebServerTimestamp = 1000000 + hoursSince * 3600;
		bool? result = null;
		new GameObject("Step").AddComponent<StartableRelogBaseInternal>().StartRunning(ok => result = ok);
		return result;
	}

	[Fact]
	public void SucceedsOnlyAfterTheHoursToRelogHavePassed()
	{
		Assert.True(Run(49));
		Assert.False(PlayerPrefs.HasKey("LastLoginTime"));
		Assert.False(Run(2));
	}
}
