using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartablePetRequirementBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    protected bool Live;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; used by CMS
    public int MinimumLevel = 2;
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
