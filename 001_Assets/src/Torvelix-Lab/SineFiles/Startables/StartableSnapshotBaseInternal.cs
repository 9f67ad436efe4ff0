using UnityEngine;
using ValviVik.Teldevik.Utility;


/*
 * Script on object that should 'start' upon the user taking a snapshot.
 */
[AddComponentMenu("")] public class StartableSnapshotBaseInternal : Startable
{
    protected bool Live = false;
    public int NumberOfSnapshots = 1; // how many snapshots user must take before quest ends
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
                if (UIManager.Instance != null)
                {
                    if (UIManager.PhotoWin != null)
                    {
                        if (UIManager.PhotoWin.HasSavedSnapshot)
                        {
                            // clear the flag
                            UIManager.PhotoWin.HasSavedSnapshot = false;

                            // get & update the counter
                            int count = PlayerPrefs.GetInt("NumberOfSnapshotsSaved", 0);
                            count++;

                            if (count >= NumberOfSnapshots)
                            {
                                // quest complete, delete the temp key
                                PlayerPrefs.DeleteKey("NumberOfSnapshotsSaved");
                                
                                Init();

                                EndCallBack(true);
                            }
                            else
                            {
                                // not done yet, save the counter
                                PlayerPrefs.SetInt("NumberOfSnapshotsSaved", count);
                            }
                        }
                    }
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
