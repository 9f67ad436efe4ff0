using App;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartablePlatformInvitationBaseInternal : Startable
{
    public enum StartablePlatform
    {
        Desktop=1
    }

    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to be used by user
    public StartablePlatform Platform=StartablePlatform.Desktop;
    /// <summary>
    /// Runs when this scripted element is enabled for use
    /// </summary>
    protected override void StartableStart()
    {
        if (Platform == StartablePlatform.Desktop)
        {
            if (PlatformChecks.IsStandalonePlatform())
            {
                EndCallBack(true);            
                return;
            }
        }
        EndCallBack(false);
    }

    /// <summary>
    ///  Runs when this scripted element is disabled after use
    /// </summary>
    protected override void StartableAbort()
    {
    }
}
