using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableGestureRequirementBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    protected bool Live;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; used by CMS
    public int ItemID;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; used by CMS
    public bool Any;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; used by CMS
    public int MinParticipants = 1;

    /// <summary>
    /// increaser/event
    /// </summary>
    public void Update()
    {
        if (Live)
        {
            if ((InventoryGesture.LastPlayedGesture > 0 && Any) || (InventoryGesture.LastPlayedGesture == ItemID && ItemID > 0))
            {
                if (AvatarEffectBaseInternal.LastPlayedGestureParticipants >= MinParticipants)
                {
                    Live = false;
                    EndCallBack(true);
                }
            }
        }
    }

    // startup procedure

    protected override void StartableStart()
    {
        InventoryGesture.LastPlayedGesture = 0;
        Live = true;
    }

    // pre-exit procedure
    protected override void StartableAbort()
    {
        InventoryGesture.LastPlayedGesture = 0;
        Live = false; // turn off the control loop flag
    }
}
