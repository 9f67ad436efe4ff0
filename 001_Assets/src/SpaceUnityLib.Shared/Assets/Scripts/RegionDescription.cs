/*
 * Serializable data types that describe a region. They cover per-region movement limits,
 * export-time settings for stripping, baking and compressing scene content, and a scene
 * description. That description gathers resource URLs, fog, lightmap and sky-light settings,
 * ambient and reflection lighting, and lists of objects, landmarks and dependencies. The classes
 * hold fields only, and a value after an equals sign is the default a new instance starts with.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Serializable so it can nest inside other serialized data, such as the Features field of
/// SceneDescription.
/// </summary>
[Serializable]
public class RegionFeatures
{
    public bool DisableRunning;

    public bool DisableFlying;
    
    public bool DisableFloatingCamera;
    
    [Tooltip("The lowest height (Y Axis) a player can travel to, if the player ends up below this height, the system will presume they fell out of the world and teleport them to the home")]
    public float MinimumHeight = -200;
}

[Serializable]
public class SceneCompressionSettings
{
    /// <summary>
    /// Header attributes only group fields under titles in the Inspector; they do not change stored
    /// values.
    /// </summary>
    [Header("Scene Adjustment")]
    [Tooltip("Removes lightmaps from the scene, saving memory.")]
    public bool RemoveLightmaps = false;

    [Tooltip("Removes Light Probes from the scene, saving memory.")]
    public bool RemoveLightProbes = false;

    [Tooltip("Removes Reflection Probes from the scene, saving memory.")]
    public bool RemoveReflectionProbes = false;

    [Tooltip("Merges similar meshes together at export-time, which can result in significant performance boosts, however will enlarge region filesize by approx 2x the number of meshes. Requires the scene Mode to be set to Single or Additive scenes")]
    public bool StaticBakeMeshes = false;
    
    [Tooltip("Bakes collision meshes at export-time, which can result in significant performance boosts if you use lots of mesh colliders. It will enlarge the region filesize depending on the number of unique colliders. Requires the scene Mode to be set to Single or Additive scenes")]
    public bool StaticBakeColliders = false;

    [Tooltip("Strips occlusion data prior to export, improves runtime memory use.")]
    public bool StripOcclusionData = false;

    [Tooltip("Strips navigation data prior to export, improves runtime memory use.")]
    public bool StripNavigationData = false;

    [Tooltip("Reduces normal maps specifically, by additional mip levels")]
    public int NormalReductionLevels;

    [Tooltip("Removes normal maps entirely from this platform. May save significant memory use at the cost of visual fidelity.")]
    public bool StripNormalMaps = false;

    [Header("Texture Compression")]
    [Tooltip("Uses a second pass of lossy compression on textures, slightly increases unpacking time but reduces filesizes considerably.")]
    public bool AllowCrunch;

    [Tooltip("Forces DXT compression on all textures, even those marked true color, reduces GPU memory requirements significantly, and slightly reduces download sizes. By default enabled on all textures, this checkbox forces it on this platform")]
    public bool CompressTextures;

    [Header("Audio Settings")]
    [Tooltip("Enables OGG or MP3 compression on audio files (dependent on platform)")]
    public bool CompressAudio;

    [Tooltip("Forces all audio streams to mono, and lowers resulting filesize and memory use.")]
    public bool ForceAudioToMono;
    
    /// <summary>
    /// Unlike the two sliders below, this field has no Range attribute, so the Inspector does not
    /// hold it to 0–100.
    /// </summary>
    [Tooltip("Sets audio bitrate, should be a value between 0 and 100. For MP3 this ranges between 32kbps and 320kbps")]
    public int AudioBitrate;

    [Tooltip("Enables automated texture resolution reductions")]
    [Header("Texture Size Reduction")]
    public bool ShrinkTextures = true;

    [Tooltip("Specifies the maximum resolution for standard textures.")]
    public int MaxTextureResolution = 2048;

    [Tooltip("Reduces textures by this many mip levels; zero = no reduction. 1 Level = divide by half (e.g. '2' will make a 1024px texture become 256px)")]
    public int TextureReductionLevels = 1;

    [Tooltip("If a largest object using this texture is smaller than this value, it will automatically get the smallest resolution")]
    public float MagicObjectSizeMin = 0.5f;

    [Tooltip("If the largest object using this texture is larger than this value, it will automatically get the smallest resolution")]
    public float MagicObjectSizeMax = 50;

    [Tooltip("If there are less than this many references to the texture in the scene, halve its score")]
    public int MagicObjectQuantityMin = 2;

    [Tooltip("If there are more than this many references to this texture in the scene, double its score")]
    public int MagicObjectQuantityMax = 20;

    [Tooltip("Scales your textures between 25% of Maximum Texture Resolution, and 100% of Maximum Texture Resolution, based on usage within the scene")]
    [Header("Magic Texture Sizing (Experimental)")]
    public bool UseMagicTextureSizing = false;

    [Tooltip("Specifies the minimum resolution for standard textures when using magic sizing.")]
    public int MagicMinimumTextureResolution = 256;

    /// <summary>
    /// Range clamps the value only when it is edited through the Inspector slider; a value set from
    /// code is kept as given.
    /// </summary>
    [Range(0,100)]
    [Tooltip("Crunch level dictates the amount of CPU time on the processing server spent processing textures, higher levels result in better quality but longer processing times.")]
    public int CrunchLevel = 70;
    
    [Tooltip("If the above is ticked, this slider determines what quality level is used for compression, 100 will be losssless (and potentially high filesize), 90 will be high quality, 60 will be medium quality and 30 will be low quality.")]
    [Range(0,100)]
    public int CompressionLevel = 60;

}

[Serializable]
public class SceneDescription
{
    // Resources
    public string LevelURL;
    /// <summary>
    /// These arrays have no initializer, so a SceneDescription created with new holds null for each
    /// of them until one is assigned.
    /// </summary>
    public string[] SecondaryLevels;
    /// <summary>
    /// Each entry pairs a file name with an asset ID.
    /// </summary>
    public SceneProgressiveTextures[] Textures;
    public string SkyboxURL;
    
    // Scene Base Settings
    public Color AmbientLighting;
    
    public bool Fog;
    public Color FogColor;
    /// <summary>
    /// This is UnityEngine.FogMode: Linear fog uses FogStart and FogEnd, while Exponential and
    /// ExponentialSquared use FogDensity.
    /// </summary>
    public FogMode FogMode;
    public float FogDensity;
    public float FogStart;
    /// <summary>
    /// FogStart and FogEnd are distances from the camera.
    /// </summary>
    public float FogEnd;

    public bool LightmapsExpensive;
    public string LightmapURL;
    
    public Color SkyLightColor;
    public float SkyLightIntensity;

    public bool UsesLightProbes;
    public int Version;

    // Other
    public string[] Dependencies;
    public SceneLighting Lighting;
    public RegionFeatures Features;
    public EnumerateSceneObject[] Objects;
    public Landmark[] Landmarks;
}

[Serializable]
public class SceneProgressiveTextures
{
    public string Filename;
    public string AssetID;
}

/// <summary>
/// Field names match UnityEngine.RenderSettings lighting properties such as ambientMode,
/// ambientSkyColor and reflectionBounces.
/// </summary>
[Serializable]
public class SceneLighting
{
	public Color AmbientEquatorColor;
	public Color AmbientGroundColor;
	public float AmbientIntensity;
	public Color AmbientLight;
	/// <summary>
	/// Kept as a plain float array, while RenderSettings.ambientProbe itself is a
	/// SphericalHarmonicsL2 holding 27 coefficients.
	/// </summary>
	public float[] AmbientProbe;
	/// <summary>
	/// Trilight uses the sky, equator and ground colors, while Flat uses a single ambient color.
	/// </summary>
	public AmbientMode AmbientMode;
	public Color AmbientSkyColor;
	/// <summary>
	/// With DefaultReflectionMode.Custom a chosen cubemap replaces the skybox;
	/// DefaultReflectionResolution sets the cubemap size in skybox mode.
	/// </summary>
	public DefaultReflectionMode DefaultReflectionMode;
	public int DefaultReflectionResolution;
	/// <summary>
	/// How many times reflections include other reflections, as in
	/// RenderSettings.reflectionBounces.
	/// </summary>
	public int ReflectionBounces;
	public float ReflectionIntensity;
}
