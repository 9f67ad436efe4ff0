using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The jukebox in the scene loads the player's queue from the server; when the region's queue puts a track on, the music
// player streams it from the asset server (decoding and output are the engine's; the stand-in's asset server has no
// music files).
[Collection("PlayMode")]
public class JukeboxStreamTests
{
	[Fact]
	public void TheQueuedTrackIsStreamedFromTheAssetServer()
	{
		UIHost.LogIn();
		WorldManager.SetCurrentBackgroundById(22, 0, false);   // the jukebox starts in a region
		PlayMode.RunUntil(() => WorldManager.GetCurrent()?.ID == 22 && !WorldManager.LoadingInProgress, 600);
		new GameObject("Jukebox").AddComponent<JukeboxVolumeHintBaseInternal>().MusicCategory = "Pop";
		PlayMode.Frame();
		var win = UIManager.JukeboxWin;
		Assert.True(PlayMode.RunUntil(() => win.NumberInMyPlaylist() > 0, 300));
		var urls = new List<string>();
		// 32 is the length of the log prefix; the rest of the message is the streamed URL.
		Application.LogCallback log = (m, s, t) => { if (m.StartsWith("JukeboxMusicPlayer - music url: ")) urls.Add(m.Substring(32)); };
		Application.logMessageReceived += log;
		try
		{
			var mine = new PlayerPlaylist { PlayerId = (int)Session.AvatarID, PlayerName = Session.UserName, PlayInfoArray = new[] { new PlayInfo { Id = 11, Name = "Morning", Path = "music/morning.ogg" } } };
			win.UpdateAllPlaylists(0, 9, 0, 0, new JukeboxPlayerLists { mine });   // the region server's queue, with this player's track on
		}
		finally { Application.logMessageReceived -= log; }
		// The track's relative path is joined to the asset URL with exactly one slash.
		Assert.Equal(new[] { AppBootstrap.AssetUrl.TrimEnd('/') + "/music/morning.ogg" }, urls);
		Assert.True(win.IsInMyPlaylist(11));
	}
}
