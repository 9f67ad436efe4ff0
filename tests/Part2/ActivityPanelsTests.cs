using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using ValviVik.Teldevik.Utility;
using Xunit;

// The activity button row and info panel of the overlay, as a timed activity uses them: its time and count show in
// the panel, its "give up" button ends it, and both go away with it.
[Collection("PlayMode")]
public class ActivityPanelsTests
{
	static T Overlay<T>() where T : Component
	{
		// Each overlay is an active copy of the template UIHost makes.
		var go = Object.Instantiate(UIHost.Make(typeof(T)));
		go.SetActive(true);
		return go.GetComponent<T>();
	}

	[Fact]
	public void TimedActivityShowsItsClockAndGivesUpFromItsButton()
	{
		UIHost.LogIn();
		var buttons = Overlay<ActivityButtonsBaseInternal>();
		var panel = Overlay<ActivityInfoPanelBaseInternal>();
		var race = new GameObject("Race quest").AddComponent<StartableTimedCounterBaseInternal>();
		race.CounterID = "lap"; race.NumberRequired = 3; race.SecondsLimited = 90;
		bool? result = null;

		race.StartRunning(ok => result = ok);
		PlayMode.Run(2);
		Assert.True(panel.gameObject.activeSelf);
		// A 90 s limit shows 1:30 or 1:29 depending on whether a second has ticked over in two
		// frames; 0 of 3 are counted.
		Assert.Matches(@"Time Left:\s+1:(29|30)\n  Counter:\s+0/3", panel.InfoTxt.text);
		// Single also checks that exactly one active button carries the translated label.
		var giveUp = buttons.GetComponentsInChildren<SWButtonBaseInternal>().Single(b => b.gameObject.activeSelf && b.ButtonText?.text == Translation.Get("ButtonGiveUp"));

		giveUp.onClick.Invoke();
		PlayMode.Run(2);
		// Giving up reports false to the callback, and both panels hide.
		Assert.False(result);
		Assert.False(panel.gameObject.activeSelf);
		Assert.False(buttons.gameObject.activeSelf);
	}
}
