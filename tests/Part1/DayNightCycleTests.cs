/*
 * Holds the cycle at fixed times of day, records each phase event that fires as one letter, and
 * checks the sun's colour against the cycle's gradient.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class DayNightCycleTests
{
	[Fact]
	public void CycleLightsTheSunAndFiresEachPhaseEventOnce()
	{
		PlayMode.Reset();
		var fired = "";
		var events = new DayNightEvents { OnMidnight = new UnityEvent(), OnDawn = new UnityEvent(), OnMidday = new UnityEvent(), OnDusk = new UnityEvent() };
		events.OnMidnight.AddListener(() => fired += "N");
		events.OnDawn.AddListener(() => fired += "D");
		events.OnMidday.AddListener(() => fired += "M");
		events.OnDusk.AddListener(() => fired += "K");
		var go = new GameObject("DayNight");
		var cycle = go.AddComponent<DayNightCycleBaseInternal>();
		cycle.UseFixed = true;
		cycle.FixedTimeOfDay = 0.6f;
		cycle.Events = events;
		cycle.UpdatableMaps = new DayNightCubeMaps[0];
		cycle.SunLight = new GameObject("Sun").AddComponent<Light>();
		PlayMode.Run(2);
		// At 0.6 only the midday event fires, and it fires once over two frames.
		Assert.Equal("M", fired);
		Assert.Equal(cycle.SunColor.Evaluate(0.6f), cycle.SunLight.color);
		cycle.FixedTimeOfDay = 0.8f;
		PlayMode.Run(2);
		cycle.FixedTimeOfDay = 0.1f;
		PlayMode.Frame();
		// Moving to 0.8 fires dusk; jumping to 0.1 in one frame then fires midnight but not dawn.
		Assert.Equal("MKN", fired);
	}
}
