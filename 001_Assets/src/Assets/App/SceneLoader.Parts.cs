using System.Collections;
using System.Xml;
using UnityEngine;

namespace App
{
    internal partial class SceneLoader
    {
        /// <summary>
        /// Incremented once per object by OnObjectSwapped as each object swaps in its model.
        /// </summary>
        static int swappedObjects;

        // Reads a region's XML scene description.
        static SceneDescription ReadSceneDescription(BundleLoader loader)
        {
            XmlDocument document = new XmlDocument();
            // LoadXml throws an XmlException on malformed text, and nothing here catches it, so
            // the exception reaches the caller.
            document.LoadXml(loader.Text);
            return Serialization.ConvertNode<SceneDescription>(document.DocumentElement);
        }

        // Applies a scene description's fog, ambient and sky light to the render settings.
        static void ApplyRenderSettings(SceneDescription scene)
        {
            RenderSettings.fog = scene.Fog;
            RenderSettings.fogColor = scene.FogColor;
            RenderSettings.fogMode = scene.FogMode;
            RenderSettings.fogDensity = scene.FogDensity;
            RenderSettings.fogStartDistance = scene.FogStart;
            RenderSettings.fogEndDistance = scene.FogEnd;
            RenderSettings.ambientLight = scene.AmbientLighting;
            // Lighting is optional. Without it, the ambient mode, intensity, gradient colours and
            // reflection settings keep the values they had before this call.
            if (scene.Lighting != null)
            {
                RenderSettings.ambientMode = scene.Lighting.AmbientMode;
                RenderSettings.ambientIntensity = scene.Lighting.AmbientIntensity;
                RenderSettings.ambientSkyColor = scene.Lighting.AmbientSkyColor;
                RenderSettings.ambientEquatorColor = scene.Lighting.AmbientEquatorColor;
                RenderSettings.ambientGroundColor = scene.Lighting.AmbientGroundColor;
                RenderSettings.reflectionIntensity = scene.Lighting.ReflectionIntensity;
                RenderSettings.reflectionBounces = scene.Lighting.ReflectionBounces;
            }
        }

        // A URL of the scene: absolute, or relative to the scene file's folder.
        static string ResolveUrl(string url, string basePath)
        {
            // A URL containing "://" or starting with "/" is returned as is. Otherwise basePath is
            // prefixed unchanged, so it must end with a slash: "sky/day" with "regions/park/"
            // gives "regions/park/sky/day".
            if (url.Contains("://") || url.StartsWith("/"))
                return url;
            return basePath + url;
        }

        // Loads the skybox material bundle and makes it the sky.
        static void LoadSkybox(string skyboxUrl)
        {
            AssetLoader.StartRoutine(AssetLoader.AssetRoutine<Material>(skyboxUrl, material =>
            {
                RenderSettings.skybox = material;
                // Recomputes the ambient and reflection lighting from the new skybox; without
                // this, the environment lighting of the previous sky stays.
                DynamicGI.UpdateEnvironment();
            }, false));
        }

        // Loads the lightmap bundle (and the light probes with it, when the scene uses them).
        static void LoadLightmap(string lightmapUrl, bool usesLightProbes)
        {
            AssetLoader.StartRoutine(AssetLoader.AssetRoutine<Texture2D>(lightmapUrl, lightmap =>
            {
                LightmapData data = new LightmapData();
                data.lightmapColor = lightmap;
                // Replaces the whole lightmap array, so the scene gets exactly one lightmap, at
                // index 0.
                LightmapSettings.lightmaps = new LightmapData[] { data };
                // The flags are set only after the lightmap is assigned, so whoever reads
                // LightmapsReady finds it in place.
                WorldManager.LightmapsReady = true;
                WorldManager.SceneUsingLightProbes = usesLightProbes;
            }, false));
        }

        // An object of the scene has swapped in its model.
        static void OnObjectSwapped()
        {
            swappedObjects++;
        }

        partial class ObjectLoadState
        {
            // This object's model has loaded; once the last required one has, the scene is complete.
            public void HandleSwapCompleted()
            {
                IsLoaded = true;
                // Optional objects mark themselves loaded but never hold back the scene's
                // completion.
                if (!SceneObject.Required)
                    return;
                pendingRequiredObjects--;
                if (pendingRequiredObjects <= 0 && SceneState.LoadContext.OnComplete != null)
                {
                    Analytics.RecordSceneLoadFinish();
                    LoadingWinBaseInternal.Instance.SetLoadingSceneMessage("Finalising...");
                    SceneState.LoadContext.OnComplete(SceneState.SceneData);
                }
            }
        }
    }
}
