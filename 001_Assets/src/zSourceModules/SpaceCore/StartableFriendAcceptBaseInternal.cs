using App;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableFriendAcceptBaseInternal : Startable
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
            if (Time.frameCount % EveryFrameCount == 0 && AppBootstrap.IsLoading)
            {
                AppBootstrap.IsLoading = false;
                Init();
                EndCallBack(true);
            }
        }
    }

    // startup procedure

    protected override void StartableStart()
    {
        var statueToAdd = GetComponent<StatueBaseInternal>();
        if (statueToAdd != null)
        {
            if (statueToAdd.BaseUserID > 0)
            {
                AppBootstrap.SendFriendRequest((uint) statueToAdd.BaseUserID, "I'd like to add you as a friend", response =>
                {
                    EndCallBack(true);
                });
                return;
            }
        }
        AppBootstrap.IsLoading = false;
        Live = true;
        gameObject.SetActive(Live);
    }

    // pre-exit procedure
    protected override void StartableAbort()
    {
        Init();
    }

    // default/initialization
    private void Awake()
    {
        Init();
    }

    // initializing handle GO
    private void Init()
    {
        Live = false;
        gameObject.SetActive(Live);
    }
}
