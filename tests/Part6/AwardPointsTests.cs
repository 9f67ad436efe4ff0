using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

// A live quest's scene object awards points: its click event calls CustomPoints.AwardPoints1, which posts the notice.
[Collection("PlayMode")]
public class AwardPointsTests
{
	[Fact]
	public void ClickingTheAwardObjectPostsThePointsNotice()
	{
		PlayMode.Reset();
		var go = new GameObject("Trophy");
		// Kept inactive while both components are added, so neither wakes until the click event is
		// wired; activating it then starts them with the listener already in place.
		go.SetActive(false);
		var points = go.AddComponent<CustomPointsBaseInternal>();
		var activator = go.AddComponent<ClickableActivatorBaseInternal>();
		activator.OnClickEvent = new UnityEvent();
		activator.OnClickEvent.AddListener(points.AwardPoints1);   // the event wired in the scene
		go.SetActive(true);
		// Two frames let both components finish starting before the click is sent.
		PlayMode.Run(2);
		var log = new List<string>();
		Application.LogCallback keep = (m, s, t) => log.Add(m);
		// Subscribed only around the click, so the notice must come from the click itself.
		Application.logMessageReceived += keep;
		go.GetComponent<ClickableBaseInternal>().InvokeClick();
		Application.logMessageReceived -= keep;
		Assert.Contains("Notice (Info): Points Awarded - You got 100 points (and silver!)", log);
	}
}
