using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartabeCameraPositionBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public Transform Target;
    // this holds variables used only by this script - Not visible  via the Inspector
    protected bool Live;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public float RangeFuzziness = 4;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public float AngleFuzziness = 30;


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

    /// <summary>
    /// increaser/event
    /// </summary>
    public void Update()
    {
        if (Live)
        {
            if (Vector3Utils.InRange(CameraManager.MainCamera.transform.position, Target.position, RangeFuzziness))
            {
                if (Quaternion.Angle(CameraManager.MainCamera.transform.rotation, Target.rotation) <= AngleFuzziness)
                {
                    Live = false;
                    EndCallBack(true);
                }
            }
        }
    }
}
