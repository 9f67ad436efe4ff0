using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A region script reads the audio analysis and scales the AudioReactive objects of one group (the listener is silent here: no audio device).
[Collection("PlayMode")]
public class LuaAudioAnalysisTests
{
	[Fact]
	public void ScriptReadsTheSpectrumAndScalesOnlyItsGroupsReactiveObjects()
	{
		PlayMode.Reset();
		// Group minimums are static and outlive a test.
		AudioReactiveBaseInternal.GroupMinMultipliers.Clear();
		var stage = new GameObject("Stage").AddComponent<AudioReactiveBaseInternal>();
		stage.Group = "stage";
		stage.MinValue = 0.5f;
		var bar = new GameObject("Bar").AddComponent<AudioReactiveBaseInternal>();
		bar.Group = "bar";
		bar.MinValue = 0.5f;
		var rt = Host.Script(new GameObject("Host"), "local a = Space.AudioAnalyser; a.SetGlobalGroupMin('stage', 0.5); " +
			"Space.Host.ExecutingObject.Name = a.SpectrumSize .. '|' .. #a.Spectrum .. '|' .. a.Spectrum[1]");
		PlayMode.Run(4);
		Assert.Equal("1024|1024|0", rt.gameObject.name);
		// The group minimum 0.5 times MinValue 0.5 gives 0.25 for the stage group. Bar is in
		// another group and keeps 0.5.
		Assert.Equal(0.25f, stage.Power);
		Assert.Equal(0.5f, bar.Power);
	}
}
