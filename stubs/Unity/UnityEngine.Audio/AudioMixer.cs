// Part of the Unity engine stand-in: audio mixers hold their exposed parameters; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public AudioMixerGroup outputAudioMixerGroup;
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object {
		public AudioMixer audioMixer;
	}

	public class AudioMixerSnapshot : Object {
		public void TransitionTo(float timeToReach) { }
	}
}
