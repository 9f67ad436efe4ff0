// Stand-in for the outside library VolumetricLight: only the members the project calls, written from its callers.
using UnityEngine;

// Volumetric scattering settings of a light; rendering has no effect in the stand-in, the values are held.
[RequireComponent(typeof(Light))]
public class VolumetricLight : MonoBehaviour
{
    [Range(1, 64)] public int SampleCount = 8;
    [Range(0f, 1f)] public float ScatteringCoef = 0.5f;
    [Range(0f, 0.1f)] public float ExtinctionCoef = 0.01f;
    [Range(0f, 1f)] public float SkyboxExtinctionCoef = 0.9f;
    public bool HeightFog;
    [Range(0f, 0.5f)] public float HeightScale = 0.1f;
    public float GroundLevel;
    public bool Noise;
    public float NoiseScale = 0.015f;
    public float NoiseIntensity = 1f;
    public float NoiseIntensityOffset = 0.3f;
    public Vector2 NoiseVelocity = new Vector2(3.0f, 3.0f);
}
