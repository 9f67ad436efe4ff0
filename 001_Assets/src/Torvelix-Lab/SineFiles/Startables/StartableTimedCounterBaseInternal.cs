using UnityEngine;
using ValviVik.Teldevik.Utility;
using App;

/*
 * Special kind of Scripted Startable with a time limit and an internal counter for a number of events with the same eventID provided by the child StartableCounter script.
 * Example: Teleport the user to room X three times in 60 seconds
 */

[AddComponentMenu("")] public class StartableTimedCounterBaseInternal : Startable
{
    public string CounterID = ""; // the event identifier, must match one of those below on child gameobject StartableCounter scripts, the window click etc
    public int NumberRequired;
    public int SecondsLimited;

    protected bool Live = false;
    int _counter = 0;
    float _startTime = 0;

    Rect _timerRect;
    
    void Update()
    {
        if (Live)
        {
            if (SecondsLimited > 0)
            {
                if (Time.unscaledTime - _startTime >= SecondsLimited)
                {
                    // abort with failure
                    if (_counter < NumberRequired)
                    {
                        HintManager.PostNotice(Translation.Get("GeneralQuest"), Translation.Get("QuestFailStep"), Constants.NoticeType.Info);
                    }

                    Live = false;

                    bool success = _counter >= NumberRequired;
                    End();

                    // cycle through child datastorage scripts incase player achieved X count but failed base script on time limit.
                    QuestCounterBaseInternal[] scripts = gameObject.GetComponentsInChildren<QuestCounterBaseInternal>();
                    if (scripts != null)
                    {
                        foreach (QuestCounterBaseInternal t in scripts)
                        {
                            t.EndCounter(CounterID);
                        }
                    }

                    EndCallBack(success);
                }
            }
        }
    }

    protected override void StartableStart()
    {
        gameObject.SetActive(true);

        // cycle through child datastorage scripts
        GameObject[] gos = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
        for (int i = 0; gos != null && i < gos.Length; i++)
        {
            QuestCounterBaseInternal[] scripts = gos[i].GetComponentsInChildren<QuestCounterBaseInternal>(true);
            if (scripts != null)
            {
                foreach (var script in scripts)
                {
                    script.StartCounter(CounterID, CounterCallBack);
                }
            }
        }

        if (SecondsLimited > 0)
        {
            _startTime = Time.unscaledTime;
            UIBaseInternal.SetActivityButton(Translation.Get("ButtonGiveUp"), () => { _startTime = -SecondsLimited; } , "");
            
        }
        
        Live = true;
    }

    protected override void StartableAbort()
    {
        End();
    }

    void Awake()
    {
        if (SecondsLimited > 5999)
        { 
            /*
             * While the math in this component will work, its timer gui component is limited to 9:59
             */
            SecondsLimited = 5999;
        }

        if (NumberRequired > 999)
        { 
            /*
             * IntInputField counters to here only, which should be enough for anyone
             */
            NumberRequired = 999;
        }

        InitActiveStatus = gameObject.activeSelf;

        Init();
    }

    void Init()
    {
        _counter = 0;
        Live = false;
        gameObject.SetActive(InitActiveStatus);
    }

    void End()
    {
        if (SecondsLimited > 0)
        {
            ActivityInfoPanelBaseInternal.Hide();
            UIBaseInternal.ClearActivityButton(Translation.Get("ButtonGiveUp"));
        }

        Init();
    }

    void CounterCallBack(string id)
    {
        if (Live)
        {
            if (CounterID == id)
            {
                _counter++;
                if (_counter >= NumberRequired)
                {
                    Live = false;
                    End();

                    QuestCounterBaseInternal[] scripts = gameObject.GetComponentsInChildren<QuestCounterBaseInternal>();
                    if (scripts != null)
                    {
                        foreach (QuestCounterBaseInternal t in scripts)
                        {
                            t.EndCounter(CounterID);
                        }
                    }

                    EndCallBack(true);
                }
            }
        }
    }

    /*
     * Display the timed counter GUI to the user
     */
    private void OnGUI()
    {
        if (Live)
        {
            if (SecondsLimited > 0)
            {
                float timeRemaining = SecondsLimited - (Time.unscaledTime - _startTime);
                string minStr = Mathf.FloorToInt(timeRemaining / 60).ToString();
                string secStr = Mathf.FloorToInt(Mathf.Repeat(timeRemaining, 60)).ToString().PadLeft(2, '0');
                string timeStr = minStr + ":" + secStr;
                string counterStr = _counter.ToString() + "/" + NumberRequired.ToString();

                string text = "Time Left:" + string.Format("{0," + (15 - timeStr.Length).ToString()+ "}", timeStr) + "\n  Counter:" + string.Format("{0," + (15 - counterStr.Length).ToString() + "}", counterStr );
                
                ActivityInfoPanelBaseInternal.Show(text, 170, 60);
            }

        }
    }
}
