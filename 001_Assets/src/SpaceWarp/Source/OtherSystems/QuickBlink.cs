/*
 * Sets a blend shape weight every frame, either from the song volume clamped to 0–1 and scaled to
 * 0–100, or from a timed blink.
 */
using UnityEngine;

public class QuickBlink : MonoBehaviour
{
    public SkinnedMeshRenderer Renderer;
    public int BlinkIdx = -1;
    public float Interval = 4f;
    public float Duration = 0.15f;
    public bool IsOn = true;
    public bool UsingSongMode;
    public float SongVolume;
    private float _next;

    public void Update()
    {
        if (!IsOn || Renderer == null || BlinkIdx < 0) return;
        float weight;
        if (UsingSongMode)
        {
            weight = Mathf.Clamp01(SongVolume) * 100f;
        }
        else
        {
            // With _next at 0 and a Duration of 0.15, the frame at time 0.2 sets _next to 4.2. The
            // weight is then 100 from 4.2 to 4.35, after which the next blink is scheduled.
            if (Time.time >= _next + Duration) _next = Time.time + Interval;
            weight = Time.time >= _next ? 100f : 0f;
        }
        Renderer.SetBlendShapeWeight(BlinkIdx, weight);
    }
}
