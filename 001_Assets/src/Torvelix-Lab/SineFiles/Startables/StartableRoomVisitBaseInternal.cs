/*
 * Once started, waits for BackgroundID to appear in WorldManager.pendingIds, checking every
 * EveryFrameCount frames, then hides its object and reports success through EndCallBack. Awake and
 * abort both reset it to not live and inactive.
 */
using UnityEngine;
using ValviVik.Teldevik.Utility;
using App;

/*
 * Script on object that should 'start' when someone visits a given room
 */
[AddComponentMenu("")] public class StartableRoomVisitBaseInternal : Startable
{
    public int BackgroundID;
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
                if (WorldManager.pendingIds.Contains(BackgroundID))
                {
                    // Init runs before EndCallBack, so Live is already false and the object hidden
                    // when success is reported.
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
