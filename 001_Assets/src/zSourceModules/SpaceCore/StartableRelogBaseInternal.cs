using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the StartableRelog or code.
/// The idea of this class is to enable starting the quest only after some time (HoursToRelog) passes
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableRelogBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int HoursToRelog=48;

    // startup procedure
    protected override void StartableStart()
    {
        var lastLogin= PlayerPrefs.GetInt("LastLoginTime", -1);        
        if (lastLogin == -1)
        {
            lastLogin=(int)Session.LoginWebServerTimestamp;
            PlayerPrefs.SetInt("LastLoginTime", lastLogin);
            return;
        }
        if ((Session.LoginWebServerTimestamp - lastLogin) > 3600 * (HoursToRelog > 1 ? HoursToRelog : 0))
        {
            if (Session.LoginWebServerTimestamp - lastLogin > 3600 * HoursToRelog)
            {
                PlayerPrefs.DeleteKey("LastLoginTime");
                EndCallBack(true);
            }
            else
            {
                lastLogin=(int)Session.LoginWebServerTimestamp;
                PlayerPrefs.SetInt("LastLoginTime", lastLogin);
                EndCallBack(false);
            }
            return;
        }
        EndCallBack(false);
    }

    // pre-exit procedure
    protected override void StartableAbort()
    {
    }
}
