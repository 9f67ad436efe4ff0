using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableBadgeGetBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    protected bool Live;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public Constants.Type BadgeType = Constants.Type.SocialFlower;
    private int _numberOfSocialBadge;
    protected int EveryFrameCount = Constants.ExecuteEveryFrameCountDefault;

    /// <summary>
    /// increaser/event
    /// </summary>
    private void Update()
    {
        if (Live)
        {
            if (Time.frameCount % EveryFrameCount == 0)
            {
                if (_numberOfSocialBadge > -1) //this avoids the situation when the player changes the region before the number was initialized, if the number appears negative when the player collects the badge, this will be contained.
                {
                    if (GetBadgeNumber() > _numberOfSocialBadge)
                    {
                        Init();
                        PlayerPrefs.DeleteKey("NumberOfSocialBadge_"+BadgeType);
                        EndCallBack(true);
                    }
                }
                else
                {
                    StartableStart();
                }
            }
        }
    }

    /// <summary>
    /// Runs when this scripted element is enabled for use
    /// </summary>
    protected override void StartableStart()
    {
        _numberOfSocialBadge = PlayerPrefs.GetInt("NumberOfSocialBadge_" + BadgeType, -1);
        if (_numberOfSocialBadge == -1)
        {
            if (Session.AvatarID > 0)
            {
                _numberOfSocialBadge = GetBadgeNumber();
                PlayerPrefs.SetInt("NumberOfSocialBadge_" + BadgeType, _numberOfSocialBadge);
            }
        }
        Live = true;
        gameObject.SetActive(Live);
    }

    /// <summary>
    ///  Runs when this scripted element is disabled after use
    /// </summary>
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
        _numberOfSocialBadge = -1;
        Live = false;
        gameObject.SetActive(Live);
    }

    //gets the current social badge number
    private int GetBadgeNumber()
    {
        int result = 0;
        switch (BadgeType)
        {
            case Constants.Type.SocialFlower:
                result=Session.SocialFlower;
                break;
            case Constants.Type.SocialGold:
                result=Session.SocialGold;
                break;
            case Constants.Type.SocialSilver:
                result=Session.SocialSilver;
                break;
        }
        return result;
    }
}
