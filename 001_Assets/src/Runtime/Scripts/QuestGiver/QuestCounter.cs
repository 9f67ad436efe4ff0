using ValviVik.Teldevik.Utility;
using System;
using UnityEngine;
using App;

/// <summary>
/// Abstract compontent to use for counter triggers. Handle calls from the quest engine to enable/disable counting.
/// </summary>
[AddComponentMenu("")]
public abstract class QuestCounterBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Counters will only activate if there is an active quest that has the same counter id.
    /// </summary>
    public string CounterID;

    /// <summary>
    /// Destroy this counter after it's count has been activated.
    /// </summary>
    protected bool DestroyAfterCount = false;

    // Callback given to the object when the counter is activated in quest. Used to trigger the Counted command on the quest.
    Action<string> _endCallBack;

    /// <summary>
    /// Prefab to spawn after event is counted.
    /// </summary>
    public GameObject CollectionEffect;

    /// <summary>
    /// Do whatever it takes to activiate Counting
    /// </summary>
    protected abstract void ActivateCounter();
    /// <summary>
    /// Do whatever to DEactivate counting
    /// </summary>
    protected abstract void DeActivateCounter();

    /// <summary>
    /// Call this to indicate the counter event has been Counted.
    /// </summary>
    public void Count()
    {
        if (_endCallBack != null)
        {
            if (CollectionEffect != null)
            {
                var go = ObjectSpawner.Spawn(CollectionEffect, this.transform.position, this.transform.rotation);
            }
            _endCallBack(this.CounterID);
            DeActivateCounter();
        }
        else
        {
            Debug.Log("QuestCounter : _endCallBack is null.");
        }
    }
    /// <summary>
    /// Called from QuestDesigner to activate counter/handle
    /// </summary>
    public void StartCounter(string counterID, Action<string> endCallBack)
    {
        if (CounterID == counterID)
        {
            _endCallBack = endCallBack;
            ActivateCounter();
        }
    }
    /// <summary>
    /// Called by quest designer to tell the quest to stop. 
    /// </summary>
    public void EndCounter(string counterID)
    {
        if (CounterID == counterID)
        {
            DeActivateCounter();
        }
    }
}

/// <summary>
/// Manual clickable object that destroysitself
/// </summary>
[AddComponentMenu("")]
public class QuestCounterClickableBaseInternal : QuestCounterBaseInternal
{
    protected override void ActivateCounter()
    {
        var p = this.gameObject.AddComponent<ClickableBaseInternal>();
        p.Tooltip = Translation.Get("QuestClickCounterTip");
        p.OnClick = this.OnClick;
        gameObject.SetActive(true);
    }

    protected override void DeActivateCounter()
    {
        if (DestroyAfterCount)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(this.gameObject.GetComponent<ClickableBaseInternal>());
            gameObject.SetActive(false);
        }
    }

    private void OnClick()
    {
        Count();
    }
}


/// <summary>
/// Component to track the avatar and increase the counter when your avatar is in the given range of the event.
/// </summary>
[AddComponentMenu("")]
public class QuestCounterProximityBaseInternal : QuestCounterBaseInternal
{
    /// <summary>
    /// By default its closer than 2 meters.
    /// </summary>
    public float TriggerDistance = 2.0f;

    private bool _active = false;

    protected override void ActivateCounter()
    {
        _active = true;
        this.gameObject.SetActive(_active);
    }

    protected override void DeActivateCounter()
    {
        if (DestroyAfterCount)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _active = false;
            this.gameObject.SetActive(_active);
        }
    }

    
    void Update()
    {
        if (_active)
        {
            if (WorldManager.GetLocalAvatar() != null)
            {
                float distance = Vector3Utils.SqrDistance(WorldManager.GetLocalAvatar().transform.position, this.transform.position);
                if (distance < (this.TriggerDistance * this.TriggerDistance))
                {
                    Count();
                }

            }
        }
    }

}
