// Part of the Unity engine stand-in: legacy animation components, clips and controllers hold their data; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class AnimationClip : Object {
		public float length { get; internal set; }
		public float frameRate = 60f;
		public WrapMode wrapMode;
		public bool legacy;
		public Bounds localBounds;
		/// <summary>
		/// This does nothing here; Unity samples the clip at the given time and poses the object to
		/// match.
		/// </summary>
		public void SampleAnimation(GameObject go, float time) { }
	}

	public class RuntimeAnimatorController : Object {
		/// <summary>
		/// This is always empty in this stub; Unity lists the clips the controller uses.
		/// </summary>
		public virtual AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController {
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimationClip this[string name] {
			get { AnimationClip c; return overrides.TryGetValue(name, out c) ? c : null; }
			set { overrides[name] = value; }
		}
		public override AnimationClip[] animationClips { get { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]; } }
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		float started = -1f;
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		public Bounds localBounds;
		public bool isPlaying {
			get {
				if (started < 0 || clip == null) return false;
				WrapMode w = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || Time.time - started < clip.length;
			}
		}
		public bool Play() { if (clip == null) return false; started = Time.time; return true; }
		public bool Play(string animation) { AnimationClip c; if (!clips.TryGetValue(animation, out c)) return false; clip = c; return Play(); }
		public void Stop() { started = -1f; }
		public void Rewind() { if (started >= 0) started = Time.time; }
		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
	}
}
