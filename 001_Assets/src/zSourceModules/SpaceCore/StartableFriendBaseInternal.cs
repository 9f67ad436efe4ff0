using App;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableFriendBaseInternal : Startable
{
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int FriendsNumber;// 0 if any, if >0 number of friends
    protected bool Live;
    protected int EveryFrameCount = Constants.ExecuteEveryFrameCountDefault;

    /// <summary>
    /// increaser/event
    /// </summary>
    public void Update()
    {
        if (Live)
        {
            if (Time.frameCount % EveryFrameCount == 0 && ((FriendsNumber>0 && Session.FriendList != null && Session.FriendList.Friends!=null && Session.FriendList.Friends.Length >= FriendsNumber) ||(FriendsNumber<=0 && AppBootstrap.IsInitialised)))
            {
                AppBootstrap.IsInitialised = false;
                Init();
                EndCallBack(true);
            }
        }
    }

    // startup procedure
    protected override void StartableStart()
    {
        AppBootstrap.IsInitialised = false;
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
