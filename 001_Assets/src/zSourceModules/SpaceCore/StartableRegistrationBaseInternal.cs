using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableRegistrationBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    protected bool Live;
    protected int EveryFrameCount = Constants.ExecuteEveryFrameCountDefault;

    /// <summary>
    /// increaser/event
    /// </summary>
    public void Update()
    {
        if (Live)
        {
            if (Time.frameCount % EveryFrameCount == 0)
            {
                if (!Session.IsGuest)
                {
                    Live = false;
                    gameObject.SetActive(Live);
                    EndCallBack(true);
                }
            }
        }
    }

    /// <summary>
    /// Runs when this scripted element is enabled for use
    /// </summary>
    protected override void StartableStart()
    {
        Live = true;
        gameObject.SetActive(Live);
    }

    /// <summary>
    ///  Runs when this scripted element is disabled after use
    /// </summary>
    protected override void StartableAbort()
    {
        Live = false;
        gameObject.SetActive(Live);
    }

    // default/initialization
    private void Awake()
    {
        Live = false;
        gameObject.SetActive(Live);
    }
}
