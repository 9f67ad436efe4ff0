using UnityEngine;

[AddComponentMenu("")]
public class AvatarAudioEffectBaseInternal : AvatarEffectBase
{
    /// <summary>
    /// The time to play the audio
    /// </summary>
	public float TriggerTime;

    /// <summary>
    /// Whether we've played the audio clip
    /// </summary>
	protected bool Triggered;

    /// <summary>
    /// The actual effect to play
    /// </summary>
	public AudioClip Effect;

    /// <summary>
    /// Playback volume
    /// </summary>
	public float Volume;

    public override float EffectDuration => Effect.length;

    public override float EffectStartTime => TriggerTime;

    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
        Triggered = false;
    }

    public override void Play()
    {
        Triggered = true;

        AudioSource.PlayClipAtPoint(Effect, transform.position, Volume);
    }

    public override bool FrameUpdate(float time)
    {
        if(!Triggered)
        {
            if(time > TriggerTime)
            {
                Play();
            }
        }

        return !Triggered;
    }
}
