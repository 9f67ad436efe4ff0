/*
 * Tests the jukebox window and its music player in play mode. A jukebox hint placed in the scene
 * is expected to open the window with the hint's music category. Playlist updates then decide
 * which track shows as playing and which as waiting. A last test checks the player's audio volume
 * against the camera's distance from the nearest jukebox. Each test builds its own UI root and
 * scene objects before the first frame.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class JukeboxTests
{
	/// <summary>
	/// Track ids are player * 10 + index, so player 1002's second track gets id 10021. Every path
	/// is "music/&lt;name&gt;.ogg".
	/// </summary>
	static PlayerPlaylist List(int player, string name, params string[] tracks)
	{
		var infos = new PlayInfo[tracks.Length];
		for (int i = 0; i < tracks.Length; i++) infos[i] = new PlayInfo { Id = player * 10 + i, Name = tracks[i], Brand = "Band", Path = "music/" + tracks[i] + ".ogg" };
		return new PlayerPlaylist { PlayerId = player, PlayerName = name, PlayInfoArray = infos };
	}

	[Fact]
	public void JukeboxInTheSceneOpensTheWindowAndTheRegionQueuePlaysRoundRobin()
	{
		Host.Login();
		Part2Ui.Root("JukeboxWinPrefab", typeof(JukeboxWinBaseInternal));
		// The window only shows and takes the "Pop" category after the frame below.
		new GameObject("Jukebox").AddComponent<JukeboxVolumeHintBaseInternal>().MusicCategory = "Pop";
		PlayMode.Frame();
		var win = UIManager.JukeboxWin;
		Assert.True(win.gameObject.activeSelf);
		Assert.Equal("Pop", win.MusicCategory);

		// Ann's list comes first, so her first track is expected to play and Bob's first track to
		// wait. The vote text is expected to read "(2)".
		win.UpdateAllPlaylists(0, 5, 2, 1, new JukeboxPlayerLists { List(1002, "Ann", "Sunrise", "Dusk"), List(1003, "Bob", "Rain") });
		Assert.Equal("Sunrise", win.PlayingSongNameTxt.text);
		Assert.Equal("Ann", win.PlayingUserNameTxt.text);
		Assert.Equal("Rain", win.WaitingSongNameTxt.text);
		Assert.Equal("(2)", win.VoteUpTxt.text);

		// Once the second track plays, the queue wraps back to Ann, and her next track, Dusk, is
		// expected as waiting.
		win.UpdateCurrentPlaying(1, 6, 0, 0);
		Assert.Equal("Rain", win.PlayingSongNameTxt.text);
		Assert.Equal("Dusk", win.WaitingSongNameTxt.text);
	}

	[Fact]
	public void AQueueEmptiedWhileWaitingOrPlayingShowsNoTrack()
	{
		Host.Login();
		Part2Ui.Root("JukeboxWinPrefab", typeof(JukeboxWinBaseInternal));
		new GameObject("Jukebox").AddComponent<JukeboxVolumeHintBaseInternal>().MusicCategory = "Pop";
		PlayMode.Frame();
		var win = UIManager.JukeboxWin;
		win.UpdateAllPlaylists(0, 5, 0, 0, new JukeboxPlayerLists { List(1002, "Ann", "Sunrise"), List(1003, "Bob", "Rain") });
		// Replacing Bob's list with an empty one leaves Ann's track playing and shows the
		// translated no-track text as waiting.
		win.UpdateOnePlaylist(List(1003, "Bob"));
		Assert.Equal("Sunrise", win.PlayingSongNameTxt.text);
		Assert.Equal(ValviVik.Teldevik.Utility.Translation.Get("JukeboxNoTrack"), win.WaitingSongNameTxt.text);
		// Emptying Ann's list as well clears the playing line too.
		win.UpdateOnePlaylist(List(1002, "Ann"));
		Assert.Equal(ValviVik.Teldevik.Utility.Translation.Get("JukeboxNoTrack"), win.PlayingSongNameTxt.text);
	}

	[Fact]
	public void MusicVolumeFallsOffWithTheDistanceToTheClosestJukebox()
	{
		PlayMode.Reset();
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		GlobalSettings.MusicVolume = 0.8f;
		new GameObject("Jukebox A").AddComponent<JukeboxVolumeHintBaseInternal>();
		var b = new GameObject("Jukebox B").AddComponent<JukeboxVolumeHintBaseInternal>();
		b.transform.position = new Vector3(100, 0, 0);
		// The test never sets the volume; it only reads it from the music player's AudioSource.
		var source = JukeboxMusicPlayerBaseInternal.Instance.GetComponent<AudioSource>();
		CameraManager.MainCamera.transform.position = new Vector3(35, 0, 0);
		PlayMode.Frame();
		// Jukebox A sits at the origin, so with the camera at x=35 it is the closest. The expected
		// volume is half the 0.8 music setting.
		Assert.Equal(0.4f, source.volume, 3);
		// At x=90, Jukebox B is only 10 away, so the full 0.8 is expected.
		CameraManager.MainCamera.transform.position = new Vector3(90, 0, 0);
		PlayMode.Frame();
		Assert.Equal(0.8f, source.volume, 3);
		// At (50, 200, 0) both jukeboxes are more than 200 away, and the music is expected to be
		// silent.
		CameraManager.MainCamera.transform.position = new Vector3(50, 200, 0);
		PlayMode.Frame();
		Assert.Equal(0f, source.volume, 3);
	}
}
