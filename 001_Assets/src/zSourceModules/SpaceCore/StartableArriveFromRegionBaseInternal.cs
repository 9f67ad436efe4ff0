using App;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableArriveFromRegionBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int RegionID;
    // this holds variables used only by this script - Not visible  via the Inspector
    protected bool Live;
    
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

    private void Update()
    {
        if (Live)
        {
            if (WorldManager.pendingIds.Contains(RegionID))
            {
                Live = false;
                EndCallBack(true);
            }
        }
    }
}
