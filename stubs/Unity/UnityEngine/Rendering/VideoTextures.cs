// Part of the Unity engine stand-in: legacy movie and webcam textures; there is no video decoder or camera.

namespace UnityEngine {
	public sealed class MovieTexture : Texture {
		public bool loop;
		public AudioClip audioClip { get; internal set; }
		internal System.Func<bool> ready;
		public bool isReadyToPlay { get { return ready == null || ready(); } }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class WebCamTexture : Texture {
		public WebCamTexture() { w = 16; h = 16; }
		public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) { w = requestedWidth; h = requestedHeight; }
		public string deviceName = "";
		public bool isPlaying { get { return false; } }
		public bool didUpdateThisFrame { get { return false; } }
		/// <summary>
		/// Play only logs an error here and isPlaying stays false, whereas Unity starts capturing
		/// from a camera.
		/// </summary>
		public void Play() { Debug.LogError("Cannot start webcam: no camera device found."); }
		public void Stop() { }
		public Color32[] GetPixels32() { return new Color32[w * h]; }
		public Color32[] GetPixels32(Color32[] colors) { return colors != null && colors.Length == w * h ? colors : new Color32[w * h]; }
	}
}
