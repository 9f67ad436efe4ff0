/*
 * Asks for a save path, then builds a SmartLightingPreset from the open scene's directional
 * lights, RenderSettings and a global post zone's profile. It writes the preset as an asset and
 * selects it. Cancelling the file panel returns before any preset object is made.
 */
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;

// Saves the scene's directional lights, ambient, fog and global post profile as a preset asset (the reverse of ApplyToScene).
public static class SmartLightingPresetFactory {
    public static void CreateLightingPresetFromScene() {
        var path = EditorUtility.SaveFilePanelInProject("Save Lighting Preset", SceneManager.GetActiveScene().name + " Lighting", "asset", "Save the scene's lighting as a preset", "Assets");
        // An empty path means the save panel was cancelled.
        if (string.IsNullOrEmpty(path)) {
            return;
        }

        var preset = ScriptableObject.CreateInstance<SmartLightingPreset>();
        // The preset name follows the chosen file, e.g. Assets/Town Lighting.asset gives Town
        // Lighting.
        preset.Name = Path.GetFileNameWithoutExtension(path);
        // Only directional lights are stored, so point and spot lights are left out.
        // FindObjectsOfType also skips objects that are inactive.
        preset.Lights = Object.FindObjectsOfType<Light>().Where(l => l.type == LightType.Directional).Select(l => {
            // KeyLight is set on the light that RenderSettings.sun refers to, so at most one
            // stored light has it.
            var data = new SmartLightingLightPresetData { Shadows = l.shadows, KeyLight = l == RenderSettings.sun, Rotation = l.transform.rotation, Intensity = l.intensity, Mode = l.lightmapBakeType, BounceIntensity = l.bounceIntensity };
            var v = l.GetComponent<VolumetricLight>();
            // The volumetric fields are copied only when the light has a VolumetricLight;
            // otherwise they keep the values the data type starts with.
            if (v != null) {
                data.VolumetricEnabled = true;
                data.VolumetricSampleCount = v.SampleCount;
                data.VolumetricScatteringCoef = v.ScatteringCoef;
                data.VolumetricExtinctionCoef = v.ExtinctionCoef;
                data.VolumetricSkyboxExtinctionCoef = v.SkyboxExtinctionCoef;
                data.VolumetricHeightFog = v.HeightFog;
                data.VolumetricHeightScale = v.HeightScale;
                data.VolumetricGroundLevel = v.GroundLevel;
                data.VolumetricNoise = v.Noise;
                data.VolumetricNoiseScale = v.NoiseScale;
                data.VolumetricNoiseIntensity = v.NoiseIntensity;
                data.VolumetricNoiseIntensityOffset = v.NoiseIntensityOffset;
                data.VolumetricNoiseVelocity = v.NoiseVelocity;
            }
            return data;
        }).ToArray();
        preset.Ambient = new SmartLightingAmbientData {
            AmbientSky = RenderSettings.ambientSkyColor, AmbientHorizon = RenderSettings.ambientEquatorColor, AmbientGround = RenderSettings.ambientGroundColor,
            Fog = RenderSettings.fog, FogColor = RenderSettings.fogColor, FogMode = RenderSettings.fogMode, FogDensity = RenderSettings.fogDensity,
            FogStartDistance = RenderSettings.fogStartDistance, FogEndDistance = RenderSettings.fogEndDistance, ReflectionStrength = RenderSettings.reflectionIntensity
        };
        // The first zone found that has GlobalDefaultZone set gives the profile. With no such
        // zone, PostProfile gets the default value.
        preset.PostProfile = Object.FindObjectsOfType<PostZoneBaseInternal>().Where(z => z.GlobalDefaultZone).Select(z => z.Profile).FirstOrDefault();

        // CreateAsset stores the new instance at the chosen path, and SaveAssets writes pending
        // assets to disk.
        AssetDatabase.CreateAsset(preset, path);
        AssetDatabase.SaveAssets();
        Selection.activeObject = preset;
    }
}
