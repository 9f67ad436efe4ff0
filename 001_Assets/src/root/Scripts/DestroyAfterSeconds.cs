/*
 * Destroys its game object once Seconds have passed since the countdown started, calling the
 * optional callback just before. Init sets the delay and callback and restarts the countdown.
 */
using UnityEngine;

[AddComponentMenu("")]
public class DestroyAfterSecondsBaseInternal
    : MonoBehaviour
{
    public float Seconds;
    protected float EndTime;
    private System.Action _onEnd;

    public DestroyAfterSecondsBaseInternal()
        {
        }

    public void Init(int seconds, System.Action onEnd = null)
    {
        Seconds = seconds;
        _onEnd = onEnd;
        // Calling Start directly restarts the timer from now; if Unity calls Start later, EndTime
        // is only recomputed from that time.
        Start();
    }

    public void Start()
    {
        EndTime = Time.time + Seconds;
    }

    public void Update()
    {
        // The comparison is strict, so the object survives the frame where the time equals
        // EndTime.
        if (EndTime < Time.time)
        {
            if (_onEnd != null)
            {
                _onEnd();
            }
            Destroy(gameObject);
        }
    }
}
