/*
 * Drives a character's mouth blend shapes from audio loudness. Start reads the renderer's blend
 * shape names: four viseme shapes found by substring give a crossfade mode, and any "MouthOpen"
 * shape switches to a curve mode applied to every child renderer that has it. Each Update measures
 * the average spectrum energy of a frequency band from the AudioSource, or takes a manually fed
 * volume. It smooths that value with a moving average and maps it to a mouth openness, which then
 * either evaluates per-shape curves or crossfades the four visemes. Start must run before Update,
 * because it allocates the spectrum buffer and resolves the shape indices.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.UI;

public class QuickLipSync : MonoBehaviour
{
    public bool IsOn
    {
        get
        {
            return this._isOn;
        }
        // Turning on→off resets the four viseme weights to zero (not in curve mode), since Update
        // stops writing weights while off and the last pose would otherwise stay.
        set
        {
            bool flag = this._isOn;
            if (flag)
            {
                bool flag2 = !value;
                if (flag2)
                {
                    this._isOn = value;
                    bool flag3 = !this._isUsingThirdParty;
                    if (flag3)
                    {
                        this.Renderer.SetBlendShapeWeight(this.P1Idx, 0f);
                        this.Renderer.SetBlendShapeWeight(this.P2Idx, 0f);
                        this.Renderer.SetBlendShapeWeight(this.P3Idx, 0f);
                        this.Renderer.SetBlendShapeWeight(this.P4Idx, 0f);
                    }
                }
            }
            this._isOn = value;
        }
    }

    /// <summary>
    /// Ring-buffer average over sizeFilter slots, allocated on the first call; filterSum is kept
    /// incrementally, and dividing by qSamples averages only filled slots, e.g. 0.3 then 0.1 give
    /// 0.3 then 0.2.
    /// </summary>
    private float MovingAverage(float sample)
    {
        bool flag = this.qSamples == 0;
        if (flag)
        {
            this.filter = new float[this.sizeFilter];
        }
        // Removes the value about to be overwritten, which is 0 until the buffer wraps.
        this.filterSum += sample - this.filter[this.posFilter];
        float[] array = this.filter;
        int num = this.posFilter;
        this.posFilter = num + 1;
        array[num] = sample;
        // qSamples counts filled slots and stops growing at sizeFilter.
        bool flag2 = this.posFilter > this.qSamples;
        if (flag2)
        {
            this.qSamples = this.posFilter;
        }
        this.posFilter %= this.sizeFilter;
        return this.filterSum / (float)this.qSamples;
    }
    /// <summary>
    /// Frequency matching the 24000 that BandVol maps to the end of the 256 spectrum bins.
    /// </summary>
    private const float fMax=24000f;
    private const int nSamples=256;
    /// <summary>
    /// Range within which the _volume gain drifts when UseAdaptiveVolume is set, with AdaptiveSpeed
    /// as its change per second.
    /// </summary>
    public float AdaptiveMin=10f;
    public float AdaptiveMax=40f;
    public float AdaptiveSpeed=2f;
    /// <summary>
    /// Per-second fall rate of the held peak in _peakVolume.
    /// </summary>
    public float FloatingMaxSpeed=2f;
    /// <summary>
    /// Offset taken from the held peak before shaping, acting as a floor that closes the mouth on
    /// quiet input.
    /// </summary>
    public float VolumeSubtract=0.1f;
    /// <summary>
    /// FeedManually skips spectrum analysis; ManualMimic then picks whether ManualVolume or 0 is
    /// averaged.
    /// </summary>
    public bool FeedManually;
    public bool ManualMimic;
    public float ManualVolume;
    public AudioSource Source;
    public  SkinnedMeshRenderer Renderer;
    public bool UseAdaptiveVolume;
    /// <summary>
    /// Gain applied to smoothed band energy; adaptive mode changes it at runtime.
    /// </summary>
    public float _volume=15f;
    /// <summary>
    /// Band edges in Hz; BandVol clamps them to 20–24000.
    /// </summary>
    public float _frqLow=80f;
    public float _frqHigh=800f;
    /// <summary>
    /// Moving-average window length, read only when the buffer is allocated on the first sample.
    /// </summary>
    public int sizeFilter=15;
    public bool DebugUsingMic;
    /// <summary>
    /// When set, Update pushes the final openness to the QuickBlink fetched in Start.
    /// </summary>
    public bool SongMode;
    private bool _isUsingThirdParty;
    private bool _isMixamo;
    /// <summary>
    /// Pairs a blend shape index with a curve mapping openness 0..1 to a weight fraction, used in
    /// curve mode.
    /// </summary>
    private List<SWTuple<int,AnimationCurve>> _thirdPartyBlends;
    private bool _isOn;
    private QuickBlink Blink;
    public float DebugVolume;
    public Vector4 DebugStrengths;
    private float[] freqData;
    private float[] filter;
    private float filterSum;
    private int posFilter;
    private int qSamples;
    private List<SkinnedMeshRenderer> _thirdPartyRenderers=new List<SkinnedMeshRenderer>();
    /// <summary>
    /// Viseme indices; -1 means not found, and the crossfade needs all four.
    /// </summary>
    public int P1Idx=-1;
    public int P2Idx=-1;
    public int P3Idx=-1;
    public int P4Idx=-1;
    /// <summary>
    /// Held peak level that rises at once and decays linearly.
    /// </summary>
    private float _peakVolume;
    
    /// <summary>
    /// Averages spectrum bins over an inclusive Hz range; bins span 0–24000 Hz over 256, so the
    /// defaults 80–800 map to bins 0–8 and average 9 values. fHigh is clamped to at least fLow, so
    /// the divisor is at least 1.
    /// </summary>
    private float BandVol(float fLow, float fHigh)
    {
        fLow = Mathf.Clamp(fLow, 20f, 24000f);
        fHigh = Mathf.Clamp(fHigh, fLow, 24000f);
        this.Source.GetSpectrumData(this.freqData, 0, FFTWindow.BlackmanHarris);
        int num = Mathf.Min(Mathf.FloorToInt(fLow * 256f / 24000f), nSamples - 1);
        int num2 = Mathf.Min(Mathf.FloorToInt(fHigh * 256f / 24000f), nSamples - 1);
        float num3 = 0f;
        for (int i = num; i <= num2; i++)
        {
            num3 += this.freqData[i];
        }
        return num3 / (float)(num2 - num + 1);
    }
    
    /// <summary>
    /// Exact-name linear search over the renderer's shared mesh; returns -1 when no shape matches.
    /// </summary>
    private int FindIndex(SkinnedMeshRenderer ren, string index)
    {
        Mesh sharedMesh = ren.sharedMesh;
        for (int i = 0; i < sharedMesh.blendShapeCount; i++)
        {
            bool flag = sharedMesh.GetBlendShapeName(i) == index;
            if (flag)
            {
                return i;
            }
        }
        return -1;
    }
    
    public void Start()
    {
        // Sets the backing field directly, bypassing the setter's reset.
        this._isOn = true;
        bool songMode = this.SongMode;
        if (songMode)
        {
            this.Blink = base.GetComponent<QuickBlink>();
        }
        // Allocated before the renderer check, so BandVol has a buffer even without a usable
        // renderer.
        this.freqData = new float[256];
        bool flag = this.Renderer == null || this.Renderer.sharedMesh == null;
        if (!flag)
        {
            Mesh sharedMesh = this.Renderer.sharedMesh;
            for (int i = 0; i < sharedMesh.blendShapeCount; i++)
            {
                // Matches by substring, so a later matching shape overwrites an earlier index.
                string blendShapeName = sharedMesh.GetBlendShapeName(i);
                bool flag2 = blendShapeName.Contains("Mouth_ooo_w_q");
                if (flag2)
                {
                    this.P1Idx = i;
                }
                bool flag3 = blendShapeName.Contains("Mouth_ieh");
                if (flag3)
                {
                    this.P2Idx = i;
                }
                bool flag4 = blendShapeName.Contains("Mouth_eee");
                if (flag4)
                {
                    this.P3Idx = i;
                }
                bool flag5 = blendShapeName.Contains("Mouth_ah");
                if (flag5)
                {
                    this.P4Idx = i;
                }
                bool flag6 = blendShapeName.Contains("MouthOpen");
                if (flag6)
                {
                    this._isMixamo = true;
                    this._isUsingThirdParty = true;
                }
            }
            
            bool isMixamo = this._isMixamo;
            if (isMixamo)
            {
                // Collects every renderer in this hierarchy, this one included, that has an exact
                // "MouthOpen" shape.
                this._thirdPartyRenderers = (from smr in base.GetComponentsInChildren<SkinnedMeshRenderer>()
                                               where this.FindIndex(smr, "MouthOpen") != -1
                                               select smr).ToList<SkinnedMeshRenderer>();
                List<SWTuple<int,AnimationCurve>> blends = new List<SWTuple<int, AnimationCurve>>();
                // Indices come from this.Renderer but Update applies them to every collected
                // renderer; lip and narrow shapes lead at low openness and fade by 0.75, smiles
                // peak only at 0.75.
                blends.Add(new SWTuple<int, AnimationCurve>(this.FindIndex(this.Renderer, "MouthOpen"),new AnimationCurve(new Keyframe[]{
                    new Keyframe(0.00f, 0.0f, 0f, 0f),
                    new Keyframe(0.25f,0.5f),
                    new Keyframe(0.50f,0.0f),
                    new Keyframe(0.75f,0.3f),
                    new Keyframe(1.00f,0.7f)
                    }))//0% 0, 25% 50, 50% 0, 75% 30, 100% 70
                    );
                blends.Add(new SWTuple<int, AnimationCurve>(this.FindIndex(this.Renderer, "Smile_Left"),new AnimationCurve(new Keyframe[]{
                    new Keyframe(0.00f, 0.0f,0f,0f),
                    new Keyframe(0.25f,0.0f),
                    new Keyframe(0.50f,0.0f),
                    new Keyframe(0.75f,0.3f),
                    new Keyframe(1.00f,0.0f)
                    }))//0% 0, 25% 0, 50% 0, 75% 30, 100% 0
                    );
                blends.Add(new SWTuple<int, AnimationCurve>(this.FindIndex(this.Renderer, "Smile_Right"),new AnimationCurve(new Keyframe[]{
                    new Keyframe(0.00f, 0.0f,0f,0f),
                    new Keyframe(0.25f,0.0f),
                    new Keyframe(0.50f,0.0f),
                    new Keyframe(0.75f,0.3f),
                    new Keyframe(1.00f,0.0f)
                    }))//25% 0, 50% 0, 75% 30, 100% 0
                    );
                blends.Add(new SWTuple<int, AnimationCurve>(this.FindIndex(this.Renderer, "MouthNarrow_Left"),new AnimationCurve(new Keyframe[]{
                    new Keyframe(0.00f, 0.0f,0f,0f),
                    new Keyframe(0.25f,0.7f),
                    new Keyframe(0.50f,0.7f),
                    new Keyframe(0.75f,0.0f),
                    new Keyframe(1.00f,0.0f)
                    }))//25% 70, 50% 70, 75% 0, 100% 0
                    );
                blends.Add(new SWTuple<int, AnimationCurve>(this.FindIndex(this.Renderer, "MouthNarrow_Right"),new AnimationCurve(new Keyframe[]{
                    new Keyframe(0.00f, 0.0f,0f,0f),
                    new Keyframe(0.25f,0.7f),
                    new Keyframe(0.50f,0.7f),
                    new Keyframe(0.75f,0.0f),
                    new Keyframe(1.00f,0.0f)
                    }))//25% 70, 50% 70, 75% 0, 100% 0
                    );
                blends.Add(new SWTuple<int, AnimationCurve>(this.FindIndex(this.Renderer, "LowerLipOut"),new AnimationCurve(new Keyframe[]{
                    new Keyframe(0.00f, 0.0f,0f,0f),
                    new Keyframe(0.25f,0.5f),
                    new Keyframe(0.50f,0.5f),
                    new Keyframe(0.75f,0.0f),
                    new Keyframe(1.00f,0.0f)
                    }))//25% 50, 50% 50, 75% 0, 100% 0
                    );
                blends.Add(new SWTuple<int, AnimationCurve>(this.FindIndex(this.Renderer, "UpperLipOut"),new AnimationCurve(new Keyframe[]{
                    new Keyframe(0.00f, 0.0f,0f,0f),
                    new Keyframe(0.25f,0.5f),
                    new Keyframe(0.50f,0.5f),
                    new Keyframe(0.75f,0.0f),
                    new Keyframe(1.00f,0.0f)
                    }))//25% 50, 50% 50, 75% 0, 100% 0
                    );
                this._thirdPartyBlends = blends;
            }
            bool debugUsingMic = this.DebugUsingMic;
            if (debugUsingMic)
            {
                Debug.Log("Loading microphone for player clip.");
                // Records the first microphone device into a looping 2-second 44100 Hz clip and
                // plays it, so BandVol analyses live input.
                this.Source.clip = Microphone.Start(Microphone.devices[0], true, 2, 44100);
                this.Source.loop = true;
                this.Source.Play();
            }
        }
    }
    
    public void Update()
    {
        bool isOn = this._isOn;
        if (isOn)
        {
            float horizontalDistNormal;
            bool feedManually = this.FeedManually;
            // Manual input bypasses gain, peak hold and shaping; averaging zeros when ManualMimic
            // is off eases the mouth closed over the filter window.
            if (feedManually)
            {
                bool manualMimic = this.ManualMimic;
                if (manualMimic)
                {
                    horizontalDistNormal = this.MovingAverage(this.ManualVolume);
                }
                else
                {
                    horizontalDistNormal = this.MovingAverage(0f);
                }
            }
            else
            {
                float num = this.BandVol(this._frqLow, this._frqHigh);
                horizontalDistNormal = this.MovingAverage(num) * this._volume;
                bool useAdaptiveVolume = this.UseAdaptiveVolume;
                if (useAdaptiveVolume)
                {
                    // Target gain is Lerp(AdaptiveMin, AdaptiveMax, level/2 clamped); with the
                    // defaults a level of 1 targets 25, approached at AdaptiveSpeed per second.
                    this._volume = Mathf.MoveTowards(this._volume, Mathf.Lerp(this.AdaptiveMin, this.AdaptiveMax, Mathf.InverseLerp(0f, 2f, horizontalDistNormal)), this.AdaptiveSpeed * Time.deltaTime);
                }
                // Peak hold: at speed 2 and 60 fps a peak of 0.8 falls about 0.033 per frame
                // unless new input exceeds it.
                this._peakVolume = Mathf.Max(horizontalDistNormal, this._peakVolume - Time.deltaTime * this.FloatingMaxSpeed);
                horizontalDistNormal = this._peakVolume - this.VolumeSubtract;
                
                if (horizontalDistNormal < .05f)
                {
                    // Raising to the fourth power squashes small values, and also makes values
                    // from a peak below VolumeSubtract positive: -0.1 becomes 0.0001, which the
                    // next check zeroes.
                    horizontalDistNormal = Mathf.Pow(horizontalDistNormal, 4f);
                } //don't want to make hard lines in the middle
                                                    
                if (horizontalDistNormal < .01f)
                {
                    horizontalDistNormal = 0f;
                }//hard cutoff for closing mouth
				
                // Equals v + 0.5·v·sin(3t) for v in 0..1, so the wobble grows with openness and
                // vanishes when closed; for example, 0.6 peaks at 0.9.
                horizontalDistNormal=Mathf.Lerp(horizontalDistNormal,horizontalDistNormal +Mathf.Sin(Time.time*3f) *.5f,horizontalDistNormal);
                if (horizontalDistNormal > 1f)
                {
                    horizontalDistNormal = 1f;
                }

                bool songMode = this.SongMode;
                if (songMode)
                {
                    this.Blink.UsingSongMode = true;
                    this.Blink.SongVolume = horizontalDistNormal;
                }
            }
            // Curve mode writes each curve value scaled to 0–100 on every collected renderer, then
            // returns so the viseme crossfade is skipped.
            bool isUsingThirdParty = this._isUsingThirdParty;
            if (isUsingThirdParty)
            {
                this.DebugVolume = horizontalDistNormal;
                using (List<SkinnedMeshRenderer>.Enumerator enumerator = this._thirdPartyRenderers.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SkinnedMeshRenderer renderer = enumerator.Current;
                        foreach (SWTuple<int,AnimationCurve> blend in this._thirdPartyBlends)
                        {
                            renderer.SetBlendShapeWeight(blend.Item1,blend.Item2.Evaluate(horizontalDistNormal) * 100f);
                        }
                        
                    }
                    return;
                }
            }
            bool flag4 = this.P1Idx != -1 && this.P2Idx != -1 && this.P3Idx != -1 && this.P4Idx != -1;
            if (flag4)
            {
                // Triangular weights centred at 0.25, 0.5, 0.75 and 1, reaching zero 0.25 away;
                // v=0.6 gives (0, 0.6, 0.4, 0).
                float w = Mathf.Clamp01(1f - Math.Abs(0.25f - horizontalDistNormal) * 4f);
                float x = Mathf.Clamp01(1f - Math.Abs(0.5f - horizontalDistNormal) * 4f);
                float y = Mathf.Clamp01(1f - Math.Abs(0.75f - horizontalDistNormal) * 4f);
                float z = Mathf.Clamp01(1f - Math.Abs(1f - horizontalDistNormal) * 4f);
                // Normalising fixes the total strength, which is then scaled by 4v so it fades in
                // below 0.25; the example above becomes (0, 0.83, 0.55, 0), and v=0 yields zero.
                Vector4 vector = new Vector4(w, x, y, z).normalized * Mathf.Clamp01(horizontalDistNormal * 4f);
                this.DebugStrengths = vector;
                this.DebugVolume = horizontalDistNormal;
                // P1 takes the 0.5 weight, P2 0.75, P3 1.0 and P4 0.25.
                this.Renderer.SetBlendShapeWeight(this.P1Idx, 100f * vector.x);
                this.Renderer.SetBlendShapeWeight(this.P2Idx, 100f * vector.y);
                this.Renderer.SetBlendShapeWeight(this.P3Idx, 100f * vector.z);
                this.Renderer.SetBlendShapeWeight(this.P4Idx, 100f * vector.w);
            }
        }
    }
}
