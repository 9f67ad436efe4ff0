/*
 * Runs two exclusive activities against the question window. Starting the second while the first
 * runs opens the window and holds the second back; confirming aborts the first and starts the
 * second. The PlayMode collection runs its tests one at a time, since they share static state such
 * as Startable.InActivity.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class StartableSwitchTests
{
	// A fresh play mode with the question window the switch asks in.
	static InfoWinBaseInternal Dialog()
	{
		PlayMode.Reset();
		var dialog = new GameObject("InfoWin").AddComponent<InfoWinBaseInternal>();
		dialog.TitleText = new GameObject("Title").AddComponent<UnityEngine.UI.Text>();
		dialog.ContentText = new GameObject("Content").AddComponent<UnityEngine.UI.Text>();
		dialog.OKBtnText = new GameObject("OK").AddComponent<UnityEngine.UI.Text>();
		return dialog;
	}

	[Fact]
	public void StartingASecondExclusiveActivityAsksThenAbortsTheRunningOne()
	{
		var dialog = Dialog();
		var first = new GameObject("Snapshot quest").AddComponent<StartableSnapshotBaseInternal>();
		var second = new GameObject("Sit quest").AddComponent<StartableSitRequirementBaseInternal>();
		// Both are exclusive, so the second start meets a running exclusive activity.
		first.IsExclusive = second.IsExclusive = true;
		bool? firstResult = null, secondResult = null;

		first.StartRunning(ok => firstResult = ok);
		Assert.True(first.gameObject.activeSelf);
		Assert.True(Startable.InActivity);

		second.StartRunning(ok => secondResult = ok);
		Assert.True(dialog.gameObject.activeSelf);
		Assert.False(second.gameObject.activeSelf);
		// Until the question is answered, the first keeps running and its callback has not fired.
		Assert.Null(firstResult);

		dialog.OKBtn_OnClick();
		// Confirming reports false to the first one's callback and deactivates it.
		Assert.False(firstResult);
		Assert.False(first.gameObject.activeSelf);
		Assert.True(second.gameObject.activeSelf);
		Assert.Null(secondResult);

		second.Abort();
		Assert.False(secondResult);
		Assert.False(Startable.InActivity);
	}

	[Fact]
	public void SwitchingAfterTheRunningActivityEndedStartsTheNewOne()
	{
		var dialog = Dialog();
		var first = new GameObject("Snapshot quest").AddComponent<StartableSnapshotBaseInternal>();
		var second = new GameObject("Sit quest").AddComponent<StartableSitRequirementBaseInternal>();
		first.IsExclusive = second.IsExclusive = true;
		first.StartRunning(null);
		second.StartRunning(null);
		first.Abort();   // the running one ends while the question is open
		// Confirming still starts the second, even though nothing is left to abort.
		dialog.OKBtn_OnClick();
		Assert.True(second.gameObject.activeSelf);
		Assert.True(Startable.InActivity);
		second.Abort();
	}
}
