using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A video screen in a scene: on Awake it streams its OGV URL into its material as a movie texture and, when it has an
// audio source, plays the movie's sound there (the engine decodes the frames; here the download is only fetched).
[Collection("PlayMode")]
public class StreamVideoTests
{
	[Fact]
	public void ScreensStreamTheirMovieIntoTheirMaterialAndTheSoundIntoTheirSpeaker()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		var go = new GameObject("Cinema");
		// Inactive while configuring, so Awake runs only once the fields are set.
		go.SetActive(false);
		var cinema = go.AddComponent<StreamVideoBaseInternal>();
		cinema.URL = Host.Server + "/assets/videos/trailer.ogv";
		cinema.Target = new Material(Shader.Find("Standard"));
		cinema.AudioTarget = go.AddComponent<AudioSource>();
		cinema.Loop = true;
		var poster = new GameObject("Poster");
		poster.SetActive(false);
		// This screen has no audio source and no Loop set.
		var silent = poster.AddComponent<StreamVideoBaseInternal>();
		silent.URL = Host.Server + "/assets/videos/loop.ogv";
		silent.Target = new Material(Shader.Find("Standard"));
		go.SetActive(true);
		poster.SetActive(true);
		PlayMode.RunUntil(() => cinema.Target.mainTexture != null && silent.Target.mainTexture != null, 300);

		var movie = (MovieTexture)cinema.Target.mainTexture;
		Assert.True(movie.isPlaying && movie.loop);
		Assert.Same(movie.audioClip, cinema.AudioTarget.clip);
		Assert.True(cinema.AudioTarget.isPlaying && cinema.AudioTarget.loop);
		// Without Loop, the movie does not loop.
		Assert.False(((MovieTexture)silent.Target.mainTexture).loop);
	}
}
