// Part of the Unity engine stand-in: audio sources hold their settings and play state; no sound is made.
using UnityEngine.Audio;

namespace UnityEngine {
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum FFTWindow { Rectangular = 0, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public sealed class AudioSource : Behaviour {
		bool playing, paused;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f, spread, panStereo, reverbZoneMix = 1f;
		public bool loop, mute, playOnAwake = true, bypassEffects, bypassListenerEffects, bypassReverbZones, spatialize, spatializePostEffects;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		public AudioMixerGroup outputAudioMixerGroup;
		/// <summary>
		/// Nothing advances time here; it keeps the value that Play, Stop or a caller last set.
		/// </summary>
		public float time;
		public bool isPlaying { get { return playing && !paused; } }

		public void Play() { playing = clip != null; paused = false; time = 0; }
		public void Stop() { playing = false; paused = false; time = 0; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		/// <summary>
		/// These buffers are filled with zeros, while Unity fills them with the live spectrum or
		/// output samples.
		/// </summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
		public void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public sealed class AudioListener : Behaviour {
		public static float volume = 1f;
		public static bool pause;
		public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
	}
}
