/*
 * Runs a playback rig over character IDs 5 to 7 inclusive and checks it spawns one statue per ID,
 * 20 units apart upward, with the clips taken in turn: 5 gets Wave, 6 Dance, 7 Wave again.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class CharacterPlaybackTests
{
	[Fact]
	public void PlaybackRigSpawnsAStatuePerCharacterEachPlayingItsClip()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		AppBootstrap.BaseUrl = Host.Server + "/worldapi";
		var wave = new AnimationClip { name = "Wave" };
		var dance = new AnimationClip { name = "Dance" };
		var rig = new GameObject("Playback").AddComponent<CharacterPlaybackBaseInternal>();
		rig.CharacterIDStart = 5;
		rig.CharacterIDStop = 7;
		rig.Animations = new[] { wave, dance };
		PlayMode.Run(5);

		var statues = Object.FindObjectsOfType<StatueBaseInternal>().OrderBy(s => s.transform.position.y).ToArray();
		Assert.Equal(new[] { 5, 6, 7 }, statues.Select(s => s.BaseTemplateID));
		Assert.Equal(new[] { 0f, 20f, 40f }, statues.Select(s => s.transform.position.y));
		Assert.Equal(new[] { wave, dance, wave }, statues.Select(s => s.Animation));
		Assert.All(statues, s => Assert.NotNull(s.Avatar));
		// Pacing is turned back off for the later tests in the collection.
		PlayMode.Pace = false;
	}
}
