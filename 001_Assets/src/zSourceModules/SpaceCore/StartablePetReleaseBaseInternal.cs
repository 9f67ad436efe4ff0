using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartablePetReleaseBaseInternal : Startable
{
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to be used by user
    public string BreederName;
    /// <summary>
    /// Runs when this scripted element is enabled for use
    /// </summary>
    protected override void StartableStart()
    {
    }

    /// <summary>
    ///  Runs when this scripted element is disabled after use
    /// </summary>
    protected override void StartableAbort()
    {
    }
}
