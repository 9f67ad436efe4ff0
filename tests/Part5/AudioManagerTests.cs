/*
 * Activates an audio manager built on an inactive object, then checks its static Instance, the
 * mixer values written for two volume settings, and that the join sound plays.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class AudioManagerTests
{
	[Fact]
	public void ManagerRegistersItselfSetsMixerVolumesAndPlaysJoinSound()
	{
		PlayMode.Reset();
		var go = new GameObject("Audio");
		go.SetActive(false);
		var audio = go.AddComponent<AudioManagerBaseInternal>();
		audio.Mixer = new AudioMixer();
		audio.AvatarJoin = AudioClip.Create("join", 100, 1, 100, false);
		go.SetActive(true);
		Assert.Same(audio, AudioManagerBaseInternal.Instance);

		float db;
		audio.SetVolume(AudioVolume.Music, 0.5f);
		Assert.True(audio.Mixer.GetFloat("MusicVolume", out db));
		// A music volume of 0.5 is expected to write -35 dB to MusicVolume, and a VOIP volume of
		// 1.5 to write 20 dB.
		Assert.Equal(-35f, db, 3);
		audio.SetVolume(AudioVolume.VOIP, 1.5f);
		audio.Mixer.GetFloat("VOIPVolume", out db);
		Assert.Equal(20f, db, 3);

		audio.PlayAvatarJoinRegion();
		Assert.True(go.GetComponentInChildren<AudioSource>().isPlaying);
	}
}
