/*
 * Gives scripts direct control of a Unity ParticleSystem by forwarding every call and property to
 * the held component, with no caching or checks of its own. Playback methods come in two
 * overloads. Those taking withChildren decide whether particle systems on child objects follow the
 * same command, and the parameterless ones use Unity's default. StartColor and StartRotation3D
 * pass Unity's Color and Vector3 through as they are, not as SColor or SVector, so scripts handle
 * those types directly.
 */
using TeldeVik.Scripting.Types;
using UnityEngine;

// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    // Component: ParticleSystem
    public class SParticleSystem {
        /// <summary>
        /// Set once in the constructor and not reassigned anywhere in this class.
        /// </summary>
        private ParticleSystem _target;

        internal SParticleSystem(ParticleSystem target) {
            this._target = target;
        }

        public void Play(bool withChildren) => _target.Play(withChildren);

        public void Stop(bool withChildren) => _target.Stop(withChildren);

        public void Pause(bool withChildren) => _target.Pause(withChildren);

        public void Clear(bool withChildren) => _target.Clear(withChildren);

        /// <summary>
        /// True while the system is emitting or still has live particles; withChildren extends the
        /// check to child systems.
        /// </summary>
        public bool IsAlive(bool withChildren) => _target.IsAlive(withChildren);

        public float StartDelay {
            get => _target.startDelay;
            set => _target.startDelay = value;
        }

        public bool IsPlaying => _target.isPlaying;

        public bool IsEmitting => _target.isEmitting;

        public bool IsStopped => _target.isStopped;

        public bool IsPaused => _target.isPaused;

        public bool Loop {
            get => _target.loop;
            set => _target.loop = value;
        }

        public bool PlayOnAwake {
            get => _target.playOnAwake;
            set => _target.playOnAwake = value;
        }

        /// <summary>
        /// Playback position in seconds within the current cycle; setting it jumps playback to that
        /// point.
        /// </summary>
        public float Time {
            get => _target.time;
            set => _target.time = value;
        }
        
        public float Duration => _target.duration;

        public float PlaybackSpeed {
            get => _target.playbackSpeed;
            set => _target.playbackSpeed = value;
        }

        /// <summary>
        /// Number of particles alive at the moment of the read.
        /// </summary>
        public int ParticleCount => _target.particleCount;

        public bool EnableEmission {
            get => _target.enableEmission;
            set => _target.enableEmission = value;
        }

        public float EmissionRate {
            get => _target.emissionRate;
            set => _target.emissionRate = value;
        }

        public float StartSpeed {
            get => _target.startSpeed;
            set => _target.startSpeed = value;
        }

        public float StartSize {
            get => _target.startSize;
            set => _target.startSize = value;
        }

        public Color StartColor {
            get => _target.startColor;
            set => _target.startColor = value;
        }

        public float StartRotation {
            get => _target.startRotation;
            set => _target.startRotation = value;
        }

        public Vector3 StartRotation3D {
            get => _target.startRotation3D;
            set => _target.startRotation3D = value;
        }

        public float StartLifetime {
            get => _target.startLifetime;
            set => _target.startLifetime = value;
        }

        public float GravityModifier {
            get => _target.gravityModifier;
            set => _target.gravityModifier = value;
        }

        public int MaxParticles {
            get => _target.maxParticles;
            set => _target.maxParticles = value;
        }

        /// <summary>
        /// Seed for the system's random values; Unity uses it only when UseAutoRandomSeed is false.
        /// </summary>
        public uint RandomSeed {
            get => _target.randomSeed;
            set => _target.randomSeed = value;
        }

        public bool UseAutoRandomSeed {
            get => _target.useAutoRandomSeed;
            set => _target.useAutoRandomSeed = value;
        }

        public void Clear() => _target.Clear();

        /// <summary>
        /// Spawns count particles at once, regardless of EmissionRate and of whether the system is
        /// playing.
        /// </summary>
        public void Emit(int count) => _target.Emit(count);

        public void Stop() => _target.Stop();

        public void Pause() => _target.Pause();

        public void Play() => _target.Play();

        /// <summary>
        /// Advances the simulation by time seconds in one step, letting a script fast-forward an
        /// effect instead of waiting for it to play.
        /// </summary>
        public void Simulate(float time) => _target.Simulate(time);
    }
}
