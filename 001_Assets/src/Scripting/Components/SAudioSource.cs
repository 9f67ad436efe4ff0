using TeldeVik.Scripting.Types;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    ///  Allows control over audio sources.
    /// </summary>
    public class SAudioSource
    {
        /// <summary>
        /// Every member forwards to this reference without checking it. A null target passed to the
        /// constructor makes the first member call throw NullReferenceException.
        /// </summary>
        private AudioSource audioSource;
        /// <summary>
        /// Being internal, scripts can't create one; only code in this assembly wraps an existing
        /// AudioSource. The wrapper holds the component by reference, so state set through it is
        /// the component's state.
        /// </summary>
        internal SAudioSource(AudioSource target)
        {
            audioSource = target;
        }
        /// <summary>
        /// True if enabled, false if otherwise
        /// </summary>
        public bool Enabled
        {
            get
            {
                // This turns the AudioSource component on or off; it is separate from Mute and
                // from the playback state.
                return audioSource.enabled;
            }
            set
            {
                audioSource.enabled = value;
            }
        }
        // Playback through system
        /// <summary>
        /// Play Audio attached to source.
        /// </summary>
        public void Play()
        {
            audioSource.Play();
        }
        /// <summary>
        /// Stop Audio attached to source.
        /// </summary>
        public void Stop()
        {
            audioSource.Stop();
        }
        /// <summary>
        /// Pause Audio attached to source.
        /// </summary>
        public void Pause()
        {
            audioSource.Pause();
        }
        /// <summary>
        /// Unpause Audio attached to source.
        /// </summary>
        public void UnPause()
        {
            audioSource.UnPause();
        }


        // Properties
        /// <summary>
        /// 	<para>Is the audio clip looping?</para>
        /// </summary>
        public bool Loop
        {
            get
            {
                return audioSource.loop;
            }
            set
            {
                audioSource.loop = value;
            }
        }
        /// <summary>
        ///   <para>A value used to control the amount of Doppler Shift that is applied to the sounds coming from this Audio Source (for example the pitch of a police car siren approaching can be adjusted by DopplerLevel).</para>
        /// </summary>
        public float DopplerLevel
        {
            get
            {
                return audioSource.dopplerLevel;
            }
            set
            {
                audioSource.dopplerLevel = value;
            }
        }
        /// <summary>
        ///   <para>Sets the volume of the audio source.</para>
        /// </summary>
        public float Volume
        {
            get
            {
                return audioSource.volume;
            }
            set
            {
                // The value goes to AudioSource unchanged. Any range limit, such as volume staying
                // between 0 and 1, comes from Unity, not from this wrapper. The same holds for the
                // other numeric properties.
                audioSource.volume = value;
            }
        }
        /// <summary>
        ///   <para>Sets a pitch value that scales the frequency of a played back audio clip.</para>
        /// </summary>
        public float Pitch
        {
            get
            {
                return audioSource.pitch;
            }
            set
            {
                audioSource.pitch = value;
            }
        }
        /// <summary>
        ///   <para>Sets the current playback position of the currently playing audio clip. The value is in seconds, but 0.1 second increments.</para>
        /// </summary>
        public float Time
        {
            get
            {
                return audioSource.time;
            }
            set
            {
                // This moves the playback position of the clip assigned to the source. It has no
                // effect on clips started with PlayOneShot.
                audioSource.time = value;
            }
        }
        /// <summary>
        ///   <para>Is the clip playing right now (Read Only)?</para>
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                // This reports the state of the source's own clip, read live from the component
                // each time.
                return audioSource.isPlaying;
            }
        }
        /// <summary>
        ///   <para>Set a 2D stereo pan of the audio source.</para>
        /// </summary>
        public float PanStereo
        {
            get
            {
                return audioSource.panStereo;
            }
            set
            {
                audioSource.panStereo = value;
            }
        }
        /// <summary>
        ///   <para>Sets how much the source is affected by 3D spatialization calculations (attenuation, doppler etc). 0.0 makes the source a 2D source, 1.0 makes it a 3D source.</para>
        /// </summary>
        public float SpatialBlend
        {
            get
            {
                return audioSource.spatialBlend;
            }
            set
            {
                // A value of 0 gives plain 2D playback. The distance settings below only take
                // effect as the value rises toward 1.
                audioSource.spatialBlend = value;
            }
        }
        /// <summary>
        ///   <para>If set, the 3D source will apply HRTF spatialization on the source in the scene.</para>
        /// </summary>
        public bool Spatialize
        {
            get
            {
                return audioSource.spatialize;
            }
            set
            {
                audioSource.spatialize = value;
            }
        }
        /// <summary>
        /// If set, the HRTF spatialization will apply to the isolated source signal. When unset, the source sound is mixed with the HRTF-applied listener mixer output.
        /// </summary>
        public bool SpatializePostEffects
        {
            get
            {
                return audioSource.spatializePostEffects;
            }
            set
            {
                audioSource.spatializePostEffects = value;
            }
        }
        /// <summary>
        ///   <para>Sets the strength of a reverb that is present in the Reverb Zones.</para>
        /// </summary>
        public float ReverbZoneMix
        {
            get
            {
                return audioSource.reverbZoneMix;
            }
            set
            {
                audioSource.reverbZoneMix = value;
            }
        }
        /// <summary>
        /// Controls whether Audio bypasses any AudioEffect components on the Audio Source.
        /// </summary>
        public bool BypassEffects
        {
            get
            {
                return audioSource.bypassEffects;
            }
            set
            {
                audioSource.bypassEffects = value;
            }
        }
        /// <summary>
        /// Controls whether the Audio bypasses any audio processing that is applied to all audio that it is mixed with.
        /// </summary>
        public bool BypassListenerEffects
        {
            get
            {
                return audioSource.bypassListenerEffects;
            }
            set
            {
                audioSource.bypassListenerEffects = value;
            }
        }
        /// <summary>
        /// Controls whether the Audio bypasses reverb zones that Audio passes through when played from an Audio Source.
        /// </summary>
        public bool BypassReverbZones
        {
            get
            {
                return audioSource.bypassReverbZones;
            }
            set
            {
                audioSource.bypassReverbZones = value;
            }
        }
        /// <summary>
        ///   <para>Sets the spread of a 3d sound in speaker space.</para>
        /// </summary>
        public float Spread
        {
            get
            {
                return audioSource.spread;
            }
            set
            {
                audioSource.spread = value;
            }
        }
        /// <summary>
        ///   <para>Sets/Gets the priority of the AudioSource.</para>
        /// </summary>
        public int Priority
        {
            get
            {
                return audioSource.priority;
            }
            set
            {
                audioSource.priority = value;
            }
        }
        /// <summary>
        ///   <para>Sets the maximum distance from the audio source at which attenuation stops.</para>
        /// </summary>
        public float MaxDistance
        {
            get
            {
                return audioSource.maxDistance;
            }
            set
            {
                audioSource.maxDistance = value;
            }
        }
        /// <summary>
        ///   <para>Sets the mute state of the audio source. If set to true the audio source will be muted., otherwise false.</para>
        /// </summary>
        public bool Mute
        {
            get
            {
                return audioSource.mute;
            }
            set
            {
                audioSource.mute = value;
            }
        }
        /// <summary>
        ///   <para>Sets the minimum distance from the audio source at which attenuation begins.</para>
        /// </summary>
        public float MinDistance
        {
            get
            {
                return audioSource.minDistance;
            }
            set
            {
                audioSource.minDistance = value;
            }
        }

        /// <summary>
        ///   <para>Plays an AudioClip at the position of the object the AudioSource is attached to.</para>
        /// </summary>
        /// <param name="clip">The AudioClip to play.</param>
        /// <param name="volume">The scale of the volume (0-1).</param>
        public void PlayOneShot(SResource clip, float volume)
        {
            // The is-check fails both for objects of another type and for a null Object. Either
            // way nothing plays and the message goes to ReportFault instead of an exception being
            // thrown. PlayOneShot leaves the source's own clip and Loop setting as they are, and
            // sounds already playing keep going.
            if (clip.Object is AudioClip)
                audioSource.PlayOneShot((AudioClip)clip.Object, volume);
            else
                ScriptingRuntimeBaseInternal.ReportFault("Attempting to play audio clip from a SResource that is not a audio clip.", false, null);

        }

        /// <summary> Audio clip to play. </summary>
        public SResource AudioClip
        {
            get
            {
                // Each read builds a new SResource, so two reads never return the same wrapper.
                // Changing the returned resource does not change the source; assign it back
                // through the setter.
                SResource resource = new SResource();
                // With no clip, Name is null and Object is null. Reading clip.name would throw
                // here, which the check avoids.
                resource.Name = audioSource.clip != null ? audioSource.clip.name : null;
                resource.Object = audioSource.clip;
                return resource;
            }
            set
            {
                // A resource whose Object is null fails this check as well, so the clip can't be
                // cleared through this setter. The current clip stays, and the message goes to
                // ReportFault. Reading AudioClip while no clip is set and writing the result
                // straight back takes this path.
                if (value.Object is AudioClip)
                    audioSource.clip = (AudioClip)value.Object;
                else
                    ScriptingRuntimeBaseInternal.ReportFault("Attempting to assign a audio clip from a SResource that is not a audio clip.", false, null);
            }
        }
    }
}
