// Part of the Unity engine stand-in: the video player holds its source and play state; no video is decoded.
namespace UnityEngine.Video {
	public sealed class VideoPlayer : Behaviour {
		public string url;
		public bool isLooping, playOnAwake = true;
		public RenderTexture targetTexture;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}
}
