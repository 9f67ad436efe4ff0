/*
 * Each frame finds an AudioProcessor in the scene, creating one if none exists. It reduces the
 * chosen band range to a mean or peak level, then places that level between a slowly moving floor
 * and ceiling. Beat mode turns each rise past the middle into a pulse that decays. The static
 * group tables scale MinValue and MaxValue for every component sharing a Group name.
 */
using System.Collections.Generic;
using UnityEngine;

public enum AudioReactiveMode
{
    Average,
    Peak,
    Beat
}

// Turns the level of a range of AudioProcessor band averages into a 0..1 power, on an adaptive floor and ceiling.
[AddComponentMenu("")]
public class AudioReactiveBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Keyed by Group; a group with no entry leaves the value unscaled.
    /// </summary>
    public static readonly Dictionary<string, float> GroupMinMultipliers = new Dictionary<string, float>();
    public static readonly Dictionary<string, float> GroupMaxMultipliers = new Dictionary<string, float>();

    public string Group = "";
    public int BandMin = 0;
    public int BandMax = 3;
    public float BPMWindow = 120f;
    public float LimitIncrease = 0.05f;
    public float LimitDecrease = 0.5f;
    public float MinValue = 0f;
    public float MaxValue = 1f;
    public AudioReactiveMode Mode = AudioReactiveMode.Average;

    private AudioProcessor _processor;
    private float _floor;
    private float _ceiling;
    private float _beat;
    private bool _aboveHalf;

    public float Power { get; private set; }

    void Update()
    {
        if (_processor == null)
        {
            _processor = FindObjectOfType<AudioProcessor>();
            if (_processor == null)
            {
                _processor = new GameObject("INTERNAL -- Audio Processor").AddComponent<AudioProcessor>();
                _processor.initArrays();
            }
        }
        float[] bands = _processor.averages;
        if (bands == null || bands.Length == 0)
            return;
        // The range is kept inside the array and is at least one band: BandMin 5 and BandMax 3
        // over 10 bands read band 5 only.
        int from = Mathf.Clamp(BandMin, 0, bands.Length - 1);
        int to = Mathf.Clamp(BandMax, from, bands.Length - 1);
        float sum = 0f, peak = 0f;
        for (int i = from; i <= to; i++)
        {
            sum += bands[i];
            peak = Mathf.Max(peak, bands[i]);
        }
        float level = Mode == AudioReactiveMode.Peak ? peak : sum / (to - from + 1);

        float dt = Time.deltaTime;
        // The floor follows the level down at LimitDecrease per second and up at LimitIncrease per
        // second, never passing it.
        _floor = level < _floor ? Mathf.Max(level, _floor - LimitDecrease * dt) : Mathf.Min(level, _floor + LimitIncrease * dt);
        // The ceiling jumps to any higher level at once, then sinks at LimitIncrease per second
        // but never below the floor.
        _ceiling = level > _ceiling ? level : Mathf.Max(_floor, _ceiling - LimitIncrease * dt);
        // For example, floor 0.2, ceiling 0.6 and level 0.5 give t = 0.75.
        float t = _ceiling > _floor ? (level - _floor) / (_ceiling - _floor) : 0f;

        if (Mode == AudioReactiveMode.Beat)
        {
            bool above = t > 0.5f;
            if (above && !_aboveHalf)
                _beat = 1f;
            else if (BPMWindow > 0f)
                _beat = Mathf.Max(0f, _beat - dt * BPMWindow / 60f);
            _aboveHalf = above;
            t = _beat;
        }

        float min = MinValue, max = MaxValue, m;
        if (GroupMinMultipliers.TryGetValue(Group, out m))
            min *= m;
        if (GroupMaxMultipliers.TryGetValue(Group, out m))
            max *= m;
        // Group multipliers can push min or max past 1, so the result is clamped again.
        Power = Mathf.Clamp01(Mathf.Lerp(min, max, t));
    }
}
