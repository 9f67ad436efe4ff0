using System.Linq;
using App;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableClothingRequirementBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    protected bool Live;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int ClothingItemID1;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int ClothingItemID2;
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
                if (WorldManager.GetMyAvatar() != null)
                {
                    if (WorldManager.GetMyAvatar().Appearance != null)
                    {
                        if (WorldManager.GetMyAvatar().Appearance.AttachedItems != null)
                        {
                            if (WorldManager.GetMyAvatar().Appearance.AttachedItems.Any(ai => ai.Key.ItemID == ClothingItemID1 || ai.Key.ItemID == ClothingItemID2))
                            {
                                Live = false;
                                EndCallBack(true);
                            }
                        }
                    }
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
