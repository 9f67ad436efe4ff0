/*
 * Drives a day–night cycle from one time-of-day value between 0 and 1. That value comes from a
 * fixed setting, or from the local clock or Session.ServerTime counted from MasterDate and wrapped
 * every MinutesPerDay minutes. Each Update samples it against the inspector gradients and curves
 * to turn the sun, set fog, ambient, water and global shader values, and feed animators. On
 * frame-count intervals it refreshes environment lighting and blends reflection cubemaps. It then
 * raises one of four UnityEvents when the time enters a new quarter of the day.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

[ExecuteInEditMode]
[AddComponentMenu("")]
public class DayNightCycleBaseInternal : MonoBehaviour
{
    [Header("Preview")]
    public bool PreviewEnabled;
    [Range(0.0f, 1.0f)] public float PreviewTimeOfDay;

    /// <summary>
    /// Real minutes in one full cycle; TimeOfDay takes elapsed minutes modulo this and divides by
    /// it, so the default 1440 gives one cycle per real day.
    /// </summary>
    [Range(5, 10080)] public int MinutesPerDay = (60*24); //Range of five minutes to one week

    [Header("Clock Setup")]
    public bool UseLocalSystemClock;
    public bool UseFixed;
    [Range(0.0f, 1.0f)] public float FixedTimeOfDay;
    /// <summary>
    /// Each entry with a non-null Output gets a blend of its Midnight, Dawn, Midday and Dusk
    /// cubemaps written into Output on cubemap frames.
    /// </summary>
    public DayNightCubeMaps[] UpdatableMaps;

    /// <summary>
    /// Reference instant that elapsed minutes are measured from; it sets where phase 0 falls, so
    /// moving it shifts the whole cycle.
    /// </summary>
    protected System.DateTime MasterDate = new System.DateTime(2016, 10, 1, 1, 0, 0, System.DateTimeKind.Utc);

    [Header("Environmental Cubemaps")]
    public int UpdateCubemapFrequency = 30;
    [Header("Sun Light")]
    public Light SunLight;

    [Header("Sun Shafts")]
    public bool UpdateSunShafts;

    [Header("Events")]
    public DayNightEvents Events;

    [Space(10)]
    public int UpdateFramerate = 10;
    public int EventFramerate = 30;

    /// <summary>
    /// Every gradient and curve here is sampled with the same Hour, so key times are fractions of
    /// the day on the scale the events use: 0 midnight, 0.25 dawn, 0.5 midday, 0.75 dusk, 1
    /// midnight again. This one becomes SunLight.color.
    /// </summary>
    public Gradient SunColor = new Gradient()
    {
        colorKeys = new GradientColorKey[8]
        {
            new GradientColorKey(Color.black, 0.065f),
            new GradientColorKey(Color.Lerp(Color.white, new Color32(254, 141, 099, 255), 0.5f), 0.25f),
            new GradientColorKey(Color.Lerp(Color.white, new Color32(206, 186, 156, 255), 0.5f), 0.35f),
            new GradientColorKey(Color.Lerp(Color.white, new Color32(236, 235, 246, 255), 0.5f), 0.5f),
            new GradientColorKey(Color.Lerp(Color.white, new Color32(206, 202, 227, 255), 0.5f), 0.65f),
            new GradientColorKey(Color.Lerp(Color.white, new Color32(255, 200, 095, 255), 0.5f), 0.75f),
            new GradientColorKey(Color.Lerp(Color.black, new Color32(077, 077, 115, 255), 0.5f), 0.85f),
            new GradientColorKey(Color.black, 1.0f),
        }
    };

    [Space(3, order = 10)]
    [Comment("Aligned for midnight", 25, order = 5)]
    public Vector3 SunOffsetRotation = new Vector3(-90.0f, -137.5f, 0.0f);
    /// <summary>
    /// Per-axis multiplier for the full turn per cycle; (1, 0, 0) spins the sun once around X per
    /// day.
    /// </summary>
    public Vector3 SunRotationAxis = new Vector3(1.0f, 0.0f, 0.0f);

    public Gradient ShaftsColor = new Gradient()
    {
        colorKeys = new GradientColorKey[8]
        {
            new GradientColorKey(Color.black, 0.065f),
            new GradientColorKey(Color.Lerp(new Color32(254, 141, 099, 255), Color.white, 0.15f), 0.25f),
            new GradientColorKey(Color.Lerp(new Color32(255, 186, 156, 255), Color.black, 0.75f), 0.35f),
            new GradientColorKey(Color.Lerp(new Color32(000, 000, 000, 255), Color.white, 0.0f), 0.5f),
            new GradientColorKey(Color.Lerp(new Color32(206, 202, 227, 255), Color.black, 0.75f), 0.65f),
            new GradientColorKey(Color.Lerp(new Color32(255, 200, 095, 255), Color.white, 0.15f), 0.75f),
            new GradientColorKey(Color.Lerp(Color.black, new Color32(077, 077, 115, 255), 0.5f), 0.85f),
            new GradientColorKey(Color.black, 1.0f),
        }
    };

    [Header("Ambient Light")]
    public Gradient SkyColor = new Gradient()
    {
        colorKeys = new GradientColorKey[8]
        {
            new GradientColorKey(new Color32(045, 045, 063, 255), 0.165f),
            new GradientColorKey(new Color32(254, 141, 099, 255), 0.25f),
            new GradientColorKey(new Color32(206, 186, 156, 255), 0.35f),
            new GradientColorKey(new Color32(236, 235, 246, 255), 0.5f),
            new GradientColorKey(new Color32(206, 202, 227, 255), 0.65f),
            new GradientColorKey(new Color32(255, 200, 095, 255), 0.75f),
            new GradientColorKey(new Color32(077, 077, 115, 255), 0.85f),
            new GradientColorKey(new Color32(045, 045, 063, 255), 1.0f),
        }
    };

    public Gradient EquatorColor = new Gradient()
    {
        colorKeys = new GradientColorKey[8]
        {
            new GradientColorKey(Color.Lerp(new Color32(045, 045, 063, 255), Color.black, 0.5f), 0.165f),
            new GradientColorKey(Color.Lerp(new Color32(253, 229, 179, 255), Color.red, 0.125f), 0.25f),
            new GradientColorKey(Color.Lerp(new Color32(206, 186, 156, 255), Color.white, 0.35f), 0.35f),
            new GradientColorKey(Color.Lerp(new Color32(236, 235, 246, 255), Color.white, 0.5f), 0.5f),
            new GradientColorKey(Color.Lerp(new Color32(206, 202, 227, 255), Color.white, 0.35f), 0.65f),
            new GradientColorKey(Color.Lerp(new Color32(255, 200, 095, 255), Color.red   , 0.5f), 0.75f),
            new GradientColorKey(Color.Lerp(new Color32(077, 077, 115, 255), Color.black , 0.5f), 0.85f),
            new GradientColorKey(Color.Lerp(new Color32(045, 045, 063, 255), Color.black , 0.5f), 1.0f),
        }
    };

    public Gradient GroundColor = new Gradient()
    {
        colorKeys = new GradientColorKey[4]
        {
            new GradientColorKey(new Color32(041, 041, 057, 255), 0.165f),
            new GradientColorKey(new Color32(051, 051, 051, 255), 0.25f),
            new GradientColorKey(new Color32(051, 051, 051, 255), 0.75f),
            new GradientColorKey(new Color32(041, 041, 057, 255), 1.0f),
        }
    };

    [Header("Fog")]
    public Gradient FogColor = new Gradient()
    {
        colorKeys = new GradientColorKey[8]
        {
            new GradientColorKey(Color.Lerp(new Color32(045, 045, 063, 255), Color.black, 0.5f) , 0.165f),
            new GradientColorKey(Color.Lerp(new Color32(254, 141, 099, 255), Color.red, 0.125f), 0.25f),
            new GradientColorKey(Color.Lerp(new Color32(206, 186, 156, 255), Color.white, 0.65f), 0.3f),
            new GradientColorKey(Color.Lerp(new Color32(236, 235, 246, 255), Color.white, 0.75f), 0.5f),
            new GradientColorKey(Color.Lerp(new Color32(206, 202, 227, 255), Color.white, 0.65f), 0.65f),
            new GradientColorKey(Color.Lerp(new Color32(255, 200, 095, 255), Color.red   , 0.5f), 0.75f),
            new GradientColorKey(Color.Lerp(new Color32(077, 077, 115, 255), Color.black , 0.5f), 0.85f),
            new GradientColorKey(Color.Lerp(new Color32(045, 045, 063, 255), Color.black , 0.5f), 1.0f),
        }
    };

    /// <summary>
    /// Becomes RenderSettings.fogStartDistance each Update, while FogMaximumCurve becomes
    /// fogEndDistance, so the fog range follows the time of day.
    /// </summary>
    public AnimationCurve FogMinimumCurve = new AnimationCurve()
    {
        keys = new Keyframe[5]
        {
            new Keyframe(0.0f, 50),
            new Keyframe(0.25f, 25),
            new Keyframe(0.35f, 150),
            new Keyframe(0.5f, 250),
            new Keyframe(1.0f, 50),
        }
    };

    public AnimationCurve FogMaximumCurve = new AnimationCurve()
    {
        keys = new Keyframe[5]
        {
            new Keyframe(0.0f, 250),
            new Keyframe(0.25f, 125),
            new Keyframe(0.35f, 1500),
            new Keyframe(0.5f, 2500),
            new Keyframe(1.0f, 250),
        }
    };

    /// <summary>
    /// When assigned, its _BaseColor, _ReflectionColor and _SpecularColor are set every Update from
    /// the three water gradients below.
    /// </summary>
    public Material WaterMaterial;

    [Header("Water Setup")]
    public Gradient WaterBaseColor = new Gradient()
    {
        colorKeys = new GradientColorKey[2]
        {
            new GradientColorKey(new Color32(044, 162, 201, 099), 0.0f),
            new GradientColorKey(new Color32(044, 162, 201, 099), 1.0f),
        },
        alphaKeys = new GradientAlphaKey[2]
        {
            new GradientAlphaKey(0.388f, 0.0f),
            new GradientAlphaKey(0.388f, 1.0f),
        }
    };
    public Gradient WaterReflectionColor = new Gradient()
    {
        colorKeys = new GradientColorKey[2]
        {
            new GradientColorKey(new Color32(021, 062, 083, 209), 0.0f),
            new GradientColorKey(new Color32(021, 062, 083, 209), 1.0f),
        },
        alphaKeys = new GradientAlphaKey[2]
        {
            new GradientAlphaKey(0.81960785f, 0.0f),
            new GradientAlphaKey(0.81960785f, 1.0f),
        }
    };
    public Gradient WaterSpecularColor = new Gradient()
    {
        colorKeys = new GradientColorKey[2]
        {
            new GradientColorKey(new Color32(110, 166, 185, 255), 0.0f),
            new GradientColorKey(new Color32(110, 166, 185, 255), 1.0f),
        },
        alphaKeys = new GradientAlphaKey[2]
        {
            new GradientAlphaKey(1.0f, 0.0f),
            new GradientAlphaKey(1.0f, 1.0f),
        }
    };

    [Header("Shader Parameters")]
    [Comment("Will set global shader variable _LightingColor to this colour", 25, order = 5)]
    public bool ShaderSendColor = true;

    public Gradient ShaderColor = new Gradient()
    {
        colorKeys = new GradientColorKey[8]
        {
            new GradientColorKey(new Color32(045, 045, 063, 255), 0.065f),
            new GradientColorKey(new Color32(254, 141, 099, 255), 0.25f),
            new GradientColorKey(new Color32(206, 186, 156, 255), 0.35f),
            new GradientColorKey(new Color32(236, 235, 246, 255), 0.5f),
            new GradientColorKey(new Color32(206, 202, 227, 255), 0.65f),
            new GradientColorKey(new Color32(255, 200, 095, 255), 0.75f),
            new GradientColorKey(new Color32(077, 077, 115, 255), 0.85f),
            new GradientColorKey(new Color32(045, 045, 063, 255), 1.0f),
        }
    };

    [Comment("Will set global shader variable _TimeOfDay to a value between 0 and 1", 25, order = 5)]
    public bool ShaderSendTimeOfDay = true;

    [Header("A.¶")]
    [Space(3, order = 10)]
    [Comment("Will feed a float parameter named 'Time of Day' a value from 0 to 1", 25, order = 5)]
    public Animator[] AnimatorsToNotify;

    /// <summary>
    /// Quarter index (0 midnight, 1 dawn, 2 midday, 3 dusk) of the last event raised; starting at
    /// -1 makes the first Update raise the event for whichever quarter it starts in.
    /// </summary>
    protected int LastEventFired = -1;

    /// <summary>
    /// With a clock source, minutes since MasterDate modulo MinutesPerDay are divided by
    /// MinutesPerDay: 2160 minutes at 1440 per day gives 720 / 1440 = 0.5.
    /// </summary>
    public float TimeOfDay
    {
        get
        {
            if (UseFixed)
            {
                return FixedTimeOfDay;
            }
            else
            {
                if (UseLocalSystemClock)
                {
                    double DiffMinutes = (System.DateTime.Now - MasterDate).TotalMinutes;
                    // A clock earlier than MasterDate gives a negative remainder; Mathf.Repeat
                    // folds it back into 0 to 1, so -360 minutes gives -0.25, which becomes 0.75.
                    return Mathf.Repeat((float)(DiffMinutes % MinutesPerDay) / MinutesPerDay, 1.0f);
                }
                else
                {
                    double DiffMinutes = (Session.ServerTime - MasterDate).TotalMinutes;
                    return Mathf.Repeat((float)(DiffMinutes % MinutesPerDay) / MinutesPerDay, 1.0f);
                }

            }
        }
    }

    public void Start()
    {

    }

    public void Update()
    {
        float Hour = TimeOfDay;

        // Outside play mode in the editor, Update returns before changing anything unless
        // PreviewEnabled is set, and then shows PreviewTimeOfDay in place of the clock.
        if (Application.isEditor && !Application.isPlaying)
        {
            if (!PreviewEnabled)
            {
                return;
            }
            else
            {
                Hour = PreviewTimeOfDay;
            }
        }
        else
        {
            // In play mode the preview slider is overwritten with the live value each frame, so it
            // mirrors the time rather than setting it.
            PreviewTimeOfDay = Hour;
        }

        //Statics

        if(Time.frameCount % UpdateFramerate == 0)
        {
            // This runs before this frame's ambient and fog values are assigned, so each refresh
            // works from values set on an earlier frame.
            DynamicGI.UpdateEnvironment();
        }

        if (SunLight != null)
        {
            // Hour 0.25 with the default axis adds 90 degrees about X to SunOffsetRotation.
            SunLight.transform.rotation = Quaternion.Euler(SunOffsetRotation + SunRotationAxis * 360.0f * Hour);
            SunLight.color = SunColor.Evaluate(Hour);
        }

        if (ShaderSendColor)
        {
            Shader.SetGlobalColor("_LightingColor", ShaderColor.Evaluate(Hour));
        }

        if (ShaderSendTimeOfDay)
        {
            Shader.SetGlobalFloat("_TimeOfDay", Hour);
        }

        RenderSettings.fogStartDistance = FogMinimumCurve.Evaluate(Hour);
        RenderSettings.fogEndDistance = FogMaximumCurve.Evaluate(Hour);
        RenderSettings.fogColor = FogColor.Evaluate(Hour);

        RenderSettings.ambientSkyColor = SkyColor.Evaluate(Hour);
        RenderSettings.ambientEquatorColor = EquatorColor.Evaluate(Hour);
        RenderSettings.ambientGroundColor = GroundColor.Evaluate(Hour);

        // In flat ambient mode the single ambientLight colour is set to the sky colour just
        // sampled.
        if (RenderSettings.ambientMode == UnityEngine.Rendering.AmbientMode.Flat) {
            RenderSettings.ambientLight = RenderSettings.ambientSkyColor;
        }

        if (WaterMaterial != null)
        {
            WaterMaterial.SetColor("_BaseColor", WaterBaseColor.Evaluate(Hour));
            WaterMaterial.SetColor("_ReflectionColor", WaterReflectionColor.Evaluate(Hour));
            WaterMaterial.SetColor("_SpecularColor", WaterSpecularColor.Evaluate(Hour));
        }

        // A null array and null slots are both skipped; each remaining animator gets Hour in its
        // "Time Of Day" float.
        if (AnimatorsToNotify != null)
        {
            foreach (Animator anim in AnimatorsToNotify)
            {
                if (anim != null)
                {
                    anim.SetFloat("Time Of Day", Hour);
                }
            }
        }


        //Dynamics

        if (Time.frameCount % UpdateCubemapFrequency == 0)
        {
            // UpdatableMaps must be assigned whenever a cubemap frame comes round, because it is
            // iterated without a null check.
            foreach(DayNightCubeMaps Pair in UpdatableMaps)
            {
                if (Pair.Output != null)
                {
                    // Each quarter blends its two bounding cubemaps, and InverseLerp gives the
                    // weight within the quarter: Hour 0.3 gives (0.3 - 0.25) / 0.25 = 0.2, so
                    // Output is 20% of the way from Dawn to Midday.
                    if (Hour >= 0.0f && Hour < (0.25f) )
                    {
                        bool Changed = ReflectionProbe.BlendCubemap(Pair.Midnight, Pair.Dawn, Mathf.InverseLerp(0.0f, 0.25f, Hour), Pair.Output);
                    }
                    else if (Hour >= 0.25f && Hour < (0.50f) )
                    {
                        bool Changed = ReflectionProbe.BlendCubemap(Pair.Dawn, Pair.Midday, Mathf.InverseLerp(0.25f, 0.50f, Hour), Pair.Output);
                    }
                    else if (Hour >= 0.50f && Hour < (0.75f) )
                    {
                        bool Changed = ReflectionProbe.BlendCubemap(Pair.Midday, Pair.Dusk, Mathf.InverseLerp(0.50f, 0.75f, Hour), Pair.Output);
                    }
                    else
                    {
                        // Everything from 0.75 up blends Dusk back toward Midnight, closing the
                        // loop at Hour 1.
                        bool Changed = ReflectionProbe.BlendCubemap(Pair.Dusk, Pair.Midnight, Mathf.InverseLerp(0.75f, 1.00f, Hour), Pair.Output);
                    }
                }
            }
        }

        //Events

        if (Hour >= 0.0f && Hour < (0.25f))
        {
            // The index check makes each event fire once on entering its quarter rather than every
            // frame. This also runs during an editor preview, so scrubbing across a boundary
            // raises the event.
            if (LastEventFired != 0)
            {
                LastEventFired = 0;
                Events.OnMidnight.Invoke();
            }
        }
        else if (Hour >= 0.25f && Hour < (0.50f))
        {
            if (LastEventFired != 1)
            {
                LastEventFired = 1;
                Events.OnDawn.Invoke();
            }
        }
        else if (Hour >= 0.50f && Hour < (0.75f))
        {
            if (LastEventFired != 2)
            {
                LastEventFired = 2;
                Events.OnMidday.Invoke();
            }
        }
        else if (Hour >= 0.75f && Hour < (1.00f))
        {
            if (LastEventFired != 3)
            {
                LastEventFired = 3;
                Events.OnDusk.Invoke();
            }
        }
    }
}
