using App;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableRewardBaseInternal : Startable
{
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int RewardID;

    protected override void StartableStart()
    {
        Debug.Log("Startable Reward on " + gameObject.name + ": this component has security issue and has been obsolete. Please use GiveItem quest step instead.");
        HintManager.ShowNotice("Startable Reward", "This component has security issue and has been obsolete. Please use GiveItem quest step instead.", Constants.NoticeType.Info);
    }

    protected override void StartableAbort()
    {
    }
}
