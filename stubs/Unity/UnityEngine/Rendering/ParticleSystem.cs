// Part of the Unity engine stand-in: particle systems hold their settings and play state; no particles are simulated.
namespace UnityEngine {
	public class ParticleSystem : Component {
		public struct EmitParams {
			public Vector3 position;
			public Vector3 velocity;
			public Color32 startColor;
			public float startSize, startLifetime;
		}

		bool playing, paused;
		public float startDelay, time, playbackSpeed = 1f, emissionRate = 10f, startSpeed = 5f, startSize = 1f, startRotation, startLifetime = 5f, gravityModifier;
		public bool loop = true, playOnAwake = true, enableEmission = true, useAutoRandomSeed = true;
		public Color startColor = Color.white;
		public Vector3 startRotation3D;
		public int maxParticles = 1000;
		public uint randomSeed;
		public float duration { get { return 5f; } }
		/// <summary>
		/// particleCount is always 0 here because no particles are ever simulated, whereas Unity
		/// reports the live particle count.
		/// </summary>
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return playing && !paused; } }
		public bool isEmitting { get { return isPlaying && enableEmission; } }
		public bool isStopped { get { return !playing; } }
		public bool isPaused { get { return paused; } }

		void Each(bool withChildren, System.Action<ParticleSystem> a) {
			if (!withChildren) { a(this); return; }
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
		}
		public void Play() { Play(true); }
		public void Play(bool withChildren) { Each(withChildren, p => { p.playing = true; p.paused = false; }); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Each(withChildren, p => { p.playing = false; p.paused = false; p.time = 0; }); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { Each(withChildren, p => { if (p.playing) p.paused = true; }); }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { bool r = false; Each(withChildren, p => r |= p.playing); return r; }
		/// <summary>
		/// Emit does nothing in this stub, unlike Unity, which spawns the requested particles.
		/// </summary>
		public void Emit(int count) { }
		public void Emit(EmitParams emitParams, int count) { }
		public void Simulate(float t) { time += t; }
	}

	public sealed class ParticleEmitter : Component {
		public bool emit = true;
	}
}
