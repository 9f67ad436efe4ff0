using System.Collections;
using App;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableTeleportBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public Transform Target;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public float Delay;
    // this holds variables used only by this script - Not visible  via the Inspector
    protected bool Live;
    private Coroutine _delayedPort;
    
    // startup procedure
    protected override void StartableStart()
    {
        Live = true;
    }

    /// <summary>
    /// increaser/event
    /// </summary>
    public void Update()
    {
        if (Live)
        {
            // Clear the flag first so the teleport is issued once per start rather than every
            // frame.
            Live = false;
            if (Delay>0)
            {
                // Keep the handle so an abort can cancel a teleport that has not fired yet.
                _delayedPort = StartCoroutine(DelayedPort(Delay));
            }
            else
            {
                // Target must be assigned in the Inspector or this throws.
                WorldManager.GetMyAvatar().TeleportTo(Target.position, Target.rotation);
                EndCallBack(true);
            }
        }
    }

    private IEnumerator DelayedPort(float seconds)
    {
        // WaitForSeconds uses scaled time, so Time.timeScale stretches or pauses the delay.
        yield return new WaitForSeconds(seconds);
        WorldManager.GetMyAvatar().TeleportTo(Target.position, Target.rotation);
        EndCallBack(true);
    }


    // pre-exit procedure
    protected override void StartableAbort()
    {
        Live = false; // turn off the control loop flag
        if (_delayedPort != null)
        {
            StopCoroutine(_delayedPort);
            // Drop the handle so a repeated abort does not stop an already finished coroutine.
            _delayedPort = null;
        }
    }
}
