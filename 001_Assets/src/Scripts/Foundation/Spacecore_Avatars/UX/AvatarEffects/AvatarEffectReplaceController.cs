/*
 * Swaps the initiator's animator controller for ReplacementController from StartTime up to
 * StartTime + Duration, and restores the previous controller afterwards. Initialise must run
 * before FrameUpdate, since it finds the Animator.
 */
using UnityEngine;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("Avatar Effects/Replace Controller")]
[RequireComponent(typeof(AvatarEffectBaseInternal))]
internal class AvatarEffectReplaceController : AvatarEffectBase 
{
	public float StartTime;
    public float Duration = 5.0f;
	public RuntimeAnimatorController ReplacementController;

    Animator _animator;
    RuntimeAnimatorController _originalController;
    bool _playing;

    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
        _animator = baseEffect.AvatarA.GetComponentInChildren<Animator>();
    }

    public override void Play()
    {
        // The current controller is saved before it is replaced, so Stop can put it back.
        _originalController = _animator.runtimeAnimatorController;
        _animator.runtimeAnimatorController = ReplacementController;
    }

    public override void Stop()
    {
        _animator.runtimeAnimatorController = _originalController;
    }

    public override bool FrameUpdate(float time)
    {
        bool inWindow = time >= StartTime && time < StartTime + Duration;
        // Play and Stop run only when the window state flips, once on entry and once on exit.
        // Example: with StartTime 2 and Duration 5, Play runs at time 2, and Stop runs at 7, when
        // false is also returned.
        if (inWindow != _playing) { _playing = inWindow; if (inWindow) Play(); else Stop(); }
        return time < StartTime + Duration;
    }

    public override float EffectDuration { get { return Duration; } }
    public override float EffectStartTime { get { return StartTime; } }
}
