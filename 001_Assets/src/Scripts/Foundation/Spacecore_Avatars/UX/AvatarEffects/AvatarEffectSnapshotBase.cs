/*
 * A one-shot effect: the first update at or after TriggerTime calls
 * UIManager.PhotoWin.SnapshotAndShow(false) once, guarded by Triggered. FrameUpdate returns true
 * before that time and on the triggering frame, and false afterwards.
 */
using UnityEngine;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class AvatarEffectSnapshotBaseInternal : AvatarEffectBase 
{
	public float TriggerTime;
    internal bool Triggered;

    public override float EffectDuration { get { return 1.0f / 60.0f; } }
    public override float EffectStartTime { get { return TriggerTime; } }

    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
    }

    public override bool FrameUpdate(float time)
    {
        if (time >= TriggerTime)
        {
            if (!Triggered)
            {
                Triggered = true;
                UIManager.PhotoWin.SnapshotAndShow(false);
                return true;
            }
        }

        if(time < TriggerTime)
        {
            return true;
        }

        return false;
    }
}
