/*
 * Controls a Light's shadows by quality preset and camera distance. At or below
 * MinPerformanceIndex, shadows are turned off outright. Otherwise shadow strength rises toward its
 * starting value while the main camera is within ShadowDistance, and falls toward zero when it is
 * farther away.
 */
using UnityEngine;
using UnityEngine.Rendering;

[AddComponentMenu("")]
public class LightPerformanceShadowBaseInternal : MonoBehaviour
{
    internal PerformanceControllerBaseInternal Controller;
    internal LightShadows Shadows;
    internal float ShadowStrength;

    private Light _light;

    public float ShadowDistance = 20;
    public int MinPerformanceIndex = 2;
    public float FadeSpeed = 0.1f;

    /// <summary>
    /// Caches the original shadow type and strength as the values to restore; the main camera must
    /// carry a PerformanceControllerBaseInternal.
    /// </summary>
    public void Start()
    {
        _light = GetComponent<Light>();
        Controller = CameraManager.MainCamera.GetComponent<PerformanceControllerBaseInternal>();
        Shadows = _light.shadows;
        ShadowStrength = _light.shadowStrength;
    }

    public void Update()
    {
        bool EnabledForPerformance = Controller.QualityPreset > MinPerformanceIndex;
        Light l = _light;
        
        if (!EnabledForPerformance)
        {
            l.shadows = LightShadows.None;
            return;
        }

        bool ClosePerformance = Vector3Utils.InRange(CameraManager.MainCamera.transform.position, transform.position, ShadowDistance);

        if (ClosePerformance && l.shadowStrength < ShadowStrength)
        {
            // FadeSpeed is strength per second, so 0.1 takes ten seconds to go from 1 to 0.
            l.shadowStrength = Mathf.Clamp01(l.shadowStrength + Time.deltaTime * FadeSpeed);
        }
        else
        {
            l.shadowStrength = Mathf.Clamp01(l.shadowStrength - Time.deltaTime * FadeSpeed);
        }

        // Below a strength of 0.01 the shadow type becomes None, so the light casts no shadows
        // instead of nearly invisible ones.
        l.shadows = l.shadowStrength >= 0.01f ? Shadows : LightShadows.None;
    }
}
