using UnityEngine;

/// <summary>
/// The base class for children that will be played during a gesture or animation
/// </summary>
public abstract class AvatarEffectBase : MonoBehaviour
{
    public virtual void Play()
    {
    }

    public virtual void Stop()
    {
    }

    public abstract void Initialise(AvatarEffectBaseInternal baseEffect);

    public abstract bool FrameUpdate(float time);

    /// <summary>
    /// The duration of this effect
    /// </summary>
    public abstract float EffectDuration { get; }

    /// <summary>
    /// How long to wait after the effect base has been triggered to run this
    /// effect.
    /// </summary>
    public abstract float EffectStartTime { get; }
}
