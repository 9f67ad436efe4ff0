/*
 * Holds one scene's export settings as a component: region features, listing and loading images, a
 * region URL with its saved reservation, an export mode, and per-platform compression presets with
 * on/off flags. The presets differ by target; mobile, for example, caps textures at 256 and audio
 * at bitrate 10 in mono, while standalone keeps 2048 and 100. ClearReservedURL drops a saved
 * reservation, and RebuildDatabase makes sure a database component exists on the same GameObject
 * before rebuilding it.
 */
using UnityEngine;

/// <summary>
/// An empty menu path hides this component from Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class SceneSaveSettingsBaseInternal : MonoBehaviour {
    [Header("Features")]
    public RegionFeatures Features;

    [Header("Loading Screen & Explore Window")]
    [PictureSlot(128,true, "The image to use for listings on the explore window. Required when moving a region to live. JPEG preferred.")] 
    public Texture2D PreviewImage;
    [PictureSlot(64, true, "The logo image for use on loading screens.\nImage should be 2:1, approx. 512x256px. PNG preferred.")]
    public Texture2D LoadingLogoImage;

    [Header("Region URL Shortname")]
    [Tooltip("Specifies the URL of the region - will be accessible as http://go.region-host.example/regionname")]
    public string RegionURL;
    /// <summary>
    /// Hidden from the Inspector; ClearReservedURL resets this and RegionIDSaved together.
    /// </summary>
    [HideInInspector]
    public string RegionURLSaved;
    [HideInInspector]
    public int RegionIDSaved;

    [Header("Export Settings")]
    public ExportType Mode;

    public SceneCompressionSettings CompressionStandalone = new SceneCompressionSettings() {AllowCrunch=false, CompressTextures=true, CrunchLevel=70, CompressionLevel=60, MaxTextureResolution=2048,  ShrinkTextures=false, TextureReductionLevels=0, NormalReductionLevels = 0,CompressAudio=true, ForceAudioToMono=false, AudioBitrate=100, StaticBakeColliders=true, StaticBakeMeshes=true };

    public SceneCompressionSettings CompressionMobile = new SceneCompressionSettings() { AllowCrunch = true, CompressionLevel = 25, CompressTextures = true, CrunchLevel = 50, MaxTextureResolution = 256, ShrinkTextures = true, TextureReductionLevels=2, NormalReductionLevels = 1, CompressAudio = true, ForceAudioToMono = true, AudioBitrate = 10, StaticBakeColliders = true, StaticBakeMeshes = true };

    /// <summary>
    /// Unlike the other three presets, WebGL turns off static baking of both colliders and meshes.
    /// </summary>
    public SceneCompressionSettings CompressionWebGL = new SceneCompressionSettings() { AllowCrunch = true, CompressTextures = true, CrunchLevel = 50, CompressionLevel = 25,  MaxTextureResolution = 512,  ShrinkTextures = true,TextureReductionLevels=1, NormalReductionLevels = 1, CompressAudio = true, ForceAudioToMono = true, AudioBitrate = 10, StaticBakeColliders = false, StaticBakeMeshes = false };

    public SceneCompressionSettings CompressionConsole = new SceneCompressionSettings() { AllowCrunch = false, CompressTextures = true, CrunchLevel = 70, CompressionLevel = 60, MaxTextureResolution = 2048, ShrinkTextures = true, TextureReductionLevels = 0, NormalReductionLevels = 0, CompressAudio = true, ForceAudioToMono = false, AudioBitrate = 60, StaticBakeColliders = true, StaticBakeMeshes = true };

    public bool PlatformStandalone = true;
    public bool PlatformMobile = true;
    public bool PlatformWebGL = true;
    public bool PlatformConsole = true;

    [Tooltip("This specifies a minimum RAM in megabytes required to access the region - this should be enough to load all meshes, textures and audio, if the users device has less than this value, they will be warned before entering the region.")]
    public int SuggestedMemory = 512;

    public void ClearReservedURL() {
        // RegionURL is blanked only if it still matches the reservation, so a newly typed name
        // survives. With RegionURL "plaza" and saved "plaza", both end up empty; with RegionURL
        // "market", it stays "market".
        if (RegionURL == RegionURLSaved) {
            RegionURL = "";
        }
        RegionURLSaved = "";
        RegionIDSaved = 0;
    }

    internal void RebuildDatabase() {
        SceneObjectDatabaseBaseInternal db =gameObject.GetComponent<SceneObjectDatabaseBaseInternal>();
        // Adding the component when it is missing gives Rebuild a target every time.
        if (db == null) {
            db = gameObject.AddComponent<SceneObjectDatabaseBaseInternal>();
        }
        db.Rebuild();
    }
}
