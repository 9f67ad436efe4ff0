/*
 * Each test resets play mode, creates the component and runs frames so its startup messages fire,
 * then checks what that startup left behind.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The scene's background-music object and the page's JS callback host, as their Unity messages start them.
[Collection("PlayMode")]
public class BackgroundAudioTests
{
	[Fact]
	public void BackgroundMusicObjectLoadsTheSavedVolumes()
	{
		PlayMode.Reset();
		float before = GlobalSettings.MusicVolume;
		// The saved volume is set before the music object exists, so the value loaded at start
		// must come from this key. The key and the earlier global value are restored at the end,
		// so other tests see the old volume.
		PlayerPrefs.SetFloat("MusicVolume", 0.25f);
		var music = new GameObject("Music").AddComponent<StreamingBackgroundMusicBaseInternal>();
		PlayMode.Run(2);
		Assert.NotNull(music.GetComponent<MasterAudioVolumeAdjustBaseInternal>());
		Assert.Equal(0.25f, GlobalSettings.MusicVolume);
		PlayerPrefs.DeleteKey("MusicVolume");
		GlobalSettings.MusicVolume = before;
	}

	[Fact]
	public void JsCallbackHostIsMadeOnceUnderThePagesObjectName()
	{
		PlayMode.Reset();
		JsCallbackHandlerBaseInternal.Initialise();
		// Calling Initialise twice must still leave only one handler object.
		JsCallbackHandlerBaseInternal.Initialise();
		PlayMode.Frame();
		Assert.Single(Object.FindObjectsOfType<JsCallbackHandlerBaseInternal>());
		Assert.NotNull(GameObject.Find("INTERNAL_JSCallback"));
	}
}
