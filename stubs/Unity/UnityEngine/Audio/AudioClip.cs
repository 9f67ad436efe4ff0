// Part of the Unity engine stand-in: audio clips hold their sample data.
namespace UnityEngine {
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
	public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
	public enum AudioCompressionFormat { PCM = 0, Vorbis = 1, ADPCM = 2, MP3 = 3, AAC = 7 }

	public sealed class AudioClip : Object {
		float[] data = new float[0];
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		AudioDataLoadState state;
		internal System.Func<AudioDataLoadState> stateSource;
		public AudioDataLoadState loadState { get { return stateSource != null ? stateSource() : state; } }
		/// <summary>
		/// This is always DecompressOnLoad here, whatever the clip's source.
		/// </summary>
		public AudioClipLoadType loadType { get { return AudioClipLoadType.DecompressOnLoad; } }
		internal byte[] encoded;
		/// <summary>
		/// Download clips report 2 channels at 44100 Hz and zero samples, so length stays 0
		/// whatever the bytes hold.
		/// </summary>
		internal static AudioClip FromDownload(string name, System.Func<byte[]> bytes, System.Func<bool> done, System.Func<bool> failed) {
			var c = new AudioClip { name = name, channels = 2, frequency = 44100 };
			c.stateSource = () => {
				if (!done()) return AudioDataLoadState.Loading;
				if (failed()) return AudioDataLoadState.Failed;
				if (c.encoded == null) c.encoded = bytes();
				return AudioDataLoadState.Loaded;
			};
			return c;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels], state = AudioDataLoadState.Loaded };
		}
		public bool GetData(float[] buffer, int offsetSamples) {
			for (int i = 0; i < buffer.Length; i++) { int j = offsetSamples * channels + i; buffer[i] = data.Length > 0 ? data[j % data.Length] : 0f; }
			return true;
		}
		public bool SetData(float[] buffer, int offsetSamples) {
			for (int i = 0; i < buffer.Length && data.Length > 0; i++) data[(offsetSamples * channels + i) % data.Length] = buffer[i];
			return true;
		}
	}

	public sealed class Microphone {
		public static string[] devices { get { return new string[0]; } }
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) { return AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false); }
	}
}
