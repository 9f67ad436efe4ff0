/*
 * Serializable settings held by a lighting preset: one entry per directional light, covering
 * shadows, bake mode and volumetric options, plus a single set of ambient and fog values.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

[System.Serializable]
public class SmartLightingLightPresetData
{
	public LightShadows Shadows;
	
	public bool KeyLight;
	public Quaternion Rotation = Quaternion.Euler(-30, 0, 0);
	public float Intensity = 1f;
	public LightmapBakeType Mode = LightmapBakeType.Realtime;
	public float BounceIntensity = 1f;
	
	public bool VolumetricEnabled;
	public bool VolumetricHeightFog;
	public float VolumetricGroundLevel;
	public bool VolumetricNoise;
	
	/// <summary>
	/// Range attributes only bound the Inspector sliders; values assigned from code are not
	/// clamped.
	/// </summary>
	[Range(1, 64)] public int VolumetricSampleCount = 8;
	[Range(0f, 1f)] public float VolumetricScatteringCoef = 0.5f;
	[Range(0f, 0.1f)] public float VolumetricExtinctionCoef = 0.01f;
	[Range(0f, 1f)] public float VolumetricSkyboxExtinctionCoef = 0.9f;
	[Range(0f, 0.999f)] public float VolumetricMieG = 0.1f;
	[Range(0f, 0.5f)] public float VolumetricHeightScale = 0.1f;
	public float VolumetricNoiseScale = 0.015f;
	public float VolumetricNoiseIntensity = 1f;
	public float VolumetricNoiseIntensityOffset = 0.3f;
	public Vector2 VolumetricNoiseVelocity = new Vector2(3.0f, 3.0f);
}

[System.Serializable]
public class SmartLightingAmbientData
{
	public Color AmbientSky;
	public Color AmbientHorizon;
	public Color AmbientGround;
	
	public bool Fog;
	public Color FogColor;
	public FogMode FogMode;
	/// <summary>
	/// FogDensity applies to the exponential fog modes, while the start and end distances apply to
	/// linear fog.
	/// </summary>
	public float FogDensity;
	public float FogStartDistance;
	public float FogEndDistance;
	
	public float ReflectionStrength = 1f;
}
