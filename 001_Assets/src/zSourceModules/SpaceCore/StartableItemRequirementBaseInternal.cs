using System.Linq;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableItemRequirementBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int ItemID;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int AlternateID;
    protected bool Live;
    protected int EveryFrameCount = 60;

    /// <summary>
    /// increaser/event
    /// </summary>
    public void Update()
    {
        if (Live)
        {
            if (Time.frameCount % EveryFrameCount == 0)
            {
                if (Session.Inventory.Any(i => i.ItemID == ItemID) || Session.Inventory.Any(i => i.ItemID == AlternateID))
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
        Live = true;
    }

    // pre-exit procedure
    protected override void StartableAbort()
    {
        Live = false; // turn off the control loop flag
    }
}
