/*
 * Six probe-volume updaters, the last with High priority, run for 100 frames. Each must have
 * refreshed within the last 1.05 s. Any proxy refreshed within 0.6 s before that point must keep
 * its time over ten more frames.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class LightProxyUpdaterTests
{
	[Fact]
	public void ProxiesRefreshOnceTheirIntervalHasPassed()
	{
		PlayMode.Reset();
		var proxies = new LightProxyUpdaterBaseInternal[6];
		for (int i = 0; i < proxies.Length; i++)
		{
			var go = new GameObject("Proxy " + i);
			go.AddComponent<LightProbeProxyVolume>();
			proxies[i] = go.AddComponent<LightProxyUpdaterBaseInternal>();
			proxies[i].Priority = i == 5 ? LightProxyPriority.High : LightProxyPriority.Low;
		}
		PlayMode.Run(100);
		Assert.All(proxies, p => Assert.InRange(Time.time - p.LastUpdateTime, 0f, 1.05f));
		float now = Time.time;
		float[] last = System.Array.ConvertAll(proxies, p => p.LastUpdateTime);
		PlayMode.Run(10);
		for (int i = 0; i < proxies.Length; i++)
			if (last[i] > now - 0.6f) Assert.Equal(last[i], proxies[i].LastUpdateTime);
	}
}
