using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableOutfitRequirementBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    protected bool Live;
    // this holds variables used only by this script - Not visible  via the Inspector
    protected bool HasOpened;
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
                if (UIManager.Instance != null && UIManager.OutfitWin != null )
                {
                    if (UIManager.OutfitWin.isActiveAndEnabled)
                        HasOpened = true;
                }
                if (UIManager.Instance != null && UIManager.OutfitWin != null)
                {
                    if (!UIManager.OutfitWin.isActiveAndEnabled && HasOpened)
                    {
                        Live = false;
                        EndCallBack(true);
                    }
                }
            }
        }
    }

    // startup procedure
    protected override void StartableStart()
    {
        Live = true;
        HasOpened = false;
    }

    // pre-exit procedure
    protected override void StartableAbort()
    {
        Live = false; // turn off the control loop flag
    }
}
