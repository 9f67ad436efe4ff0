using UnityEngine;
using ValviVik.Teldevik.Utility;
using App;


/*
 * Script on object that should 'start' when someone sits on an given object
 */
[AddComponentMenu("")] public class StartableSitRequirementBaseInternal : Startable
{
    public Transform TargetObject;
    protected bool Live = false;
    protected int EveryFrameCount = Constants.FrameCheckInterval;

    /*
     * Control state
     */
    public void Update()
    {
        if (Live)
        {
            if (Time.frameCount % EveryFrameCount == 0)
            {
                // either the target obj is null and the locked object is not null, or the target obj is not null and they are the same object
                if ( (TargetObject == null && WorldManager.GetLeadAvatarController().GetLockObject() != null)
                    ||(TargetObject != null && 
                        ( TargetObject == WorldManager.GetLeadAvatarController().GetLockObject() )
                   )
                    )
                {
                    Init();

                    EndCallBack(true);
                }
            }
        }
    }

    protected override void StartableStart()
    {
        Live = true;
        gameObject.SetActive(Live);
    }

    protected override void StartableAbort()
    {
        Init();
    }

    void Awake()
    {
        Init();
    }

    void Init()
    {
        Live = false;
        gameObject.SetActive(Live);
    }
}
