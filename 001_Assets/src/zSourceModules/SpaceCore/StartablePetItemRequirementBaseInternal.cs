using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartablePetItemRequirementBaseInternal : Startable
{
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to be used by user
    public int UseItemID;
    protected bool Live;
    protected int EveryFrameCount = 60;

    /// <summary>
    /// increaser/event
    /// </summary>
    public void Update()
    {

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
