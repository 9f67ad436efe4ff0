using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartablePetFeedBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public int FeedItemId;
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
