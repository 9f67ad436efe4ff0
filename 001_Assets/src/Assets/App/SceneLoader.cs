/*
 * Loads a region from a scene description file. A coroutine fetches the file with a BundleLoader
 * and parses it into a SceneDescription. It then applies render settings, features, skybox and
 * dependency bundles, and takes one of three paths: load a base level plus secondary levels, place
 * scene objects one by one and wait on some of them, or finish at once. Static fields are shared
 * by all calls: a counter gates the caller's OnComplete, a list remembers fetched dependencies,
 * and currentLoadId lets a waiting load stop. Fetch and parse failures fall back to
 * WorldManager.LoadRegion with LoadFailureCode.
 */
using ValviVik.Teldevik.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace App
{
    internal partial class SceneLoader
    {
        /// <summary>
        /// When true, each waited-on object shows a notice, and if it is not Required the load
        /// pauses until Backslash is released.
        /// </summary>
        public static bool showItemNotices = false;

        /// <summary>
        /// Each load captures this at start; if it differs later while an object is being waited
        /// on, that load stops placing objects.
        /// </summary>
        public static int currentLoadId = 0;

        /// <summary>
        /// Region code passed to WorldManager.LoadRegion whenever the scene file cannot be fetched
        /// or parsed.
        /// </summary>
        public static int LoadFailureCode = 151931;

        /// <summary>
        /// Starts as the number of Required objects and is decremented by the paths that finish
        /// without per-object waits; OnComplete runs only once it is zero or below, so with no
        /// Required objects it goes from 0 to -1 and completes at once.
        /// </summary>
        static int pendingRequiredObjects;

        /// <summary>
        /// Static, so it persists between loads and a dependency URL fetched once is skipped by
        /// later loads.
        /// </summary>
        static List<string> loadedDependencies = new List<string>();

        static CoRoutineExecutorBaseInternal coroutineExecutor;

        /// <summary>
        /// Must be run as a coroutine; str is the scene file path and act receives the parsed
        /// description when loading finishes.
        /// </summary>
        public static IEnumerator LoadScene(string str, Action<SceneDescription> act)
        {
            // Snapshot compared against currentLoadId during object waits.
            var loadId = currentLoadId;
            SceneLoadContext context = new SceneLoadContext();
            context.OnComplete = act;
            {
                // Relative URLs in the description resolve against this folder:
                // "regions/town/scene.xml" gives "regions/town/", and a path without '/' gives "".
                context.BasePath = "";
                if (str.Contains("/"))
                    context.BasePath = str.Substring(0, str.LastIndexOf('/') + 1);

                var regionLoader = new BundleLoader(str);
                yield return regionLoader.StartLoad();

                if (regionLoader.StartLoad())
                {
                    var state = new SceneLoadState();
                    state.LoadContext = context;
                    if (!string.IsNullOrEmpty(regionLoader.ErrorMessage))
                    {
                        // A 404 in the error text gets a specific message on the loading screen
                        // before falling back.
                        if (regionLoader.ErrorMessage.Contains("404"))
                            LoadingWinBaseInternal.Instance.SetLoadingSceneMessage("Scene File Missing");
                        Debug.Log("Unable to load the scene file: " + str);

                        WorldManager.LoadRegion(LoadFailureCode, 0, true);
                        yield break;
                    }
                    try
                    {
                        // The description is parsed as XML, so malformed content lands in the
                        // XmlException handler below.
                        state.SceneData = ReadSceneDescription(regionLoader.StartLoad());
                    }
                    catch (System.Xml.XmlException)
                    {
                        WorldManager.ShowLoadError("Invalid Region - Try another");
                        Debug.Log("Unable to load XML Scene Description: " + regionLoader.StartLoad());
                        WorldManager.LoadRegion(LoadFailureCode, 0, true);
                        yield break;
                    }
                    var sceneVersion = state.SceneData.Version;
                    // Versions under this threshold are replaced with 0 before being passed to
                    // PlaceSceneObject.
                    if (sceneVersion < 50000000)
                    {
                        Debug.Log("Region versioning temporarily disabled (until fixed).");
                        sceneVersion = 0;
                    }

                    Analytics.RecordSceneLoadStart();
                    // Counts only Required objects; non-required ones are added later if every
                    // object is non-required.
                    pendingRequiredObjects = state.SceneData.Objects.Sum(a => a.Required ? 1 : 0);

                    // When a base level is present, render settings, skybox and lightmap are not
                    // applied here.
                    var haveLevelUrl = !string.IsNullOrEmpty(state.SceneData.LevelURL);

                    yield return null;
                    {
                        if (!haveLevelUrl)
                            ApplyRenderSettings(state.SceneData);
                        if (state.SceneData.Features != null)
                            WorldManager.Features = state.SceneData.Features;
                        else
                            WorldManager.Features = new RegionFeatures();

                        // Trim makes a whitespace-only URL count as no lightmap.
                        WorldManager.SceneUsingLightMaps = !(string.IsNullOrEmpty(state.SceneData.LightmapURL.Trim()));
                        WorldManager.LightmapsReady = false;
                        WorldManager.SceneUsingNavMesh = false;
                        WorldManager.SceneUsingLightProbes = state.SceneData.UsesLightProbes;

                        if (!string.IsNullOrEmpty(state.SceneData.SkyboxURL) && !haveLevelUrl)
                        {
                            LoadSkybox(ResolveUrl(state.SceneData.SkyboxURL, state.LoadContext.BasePath));
                        }

                        if (state.SceneData.Dependencies != null && state.SceneData.Dependencies.Length > 0)
                        {
                            for (int i = 0; i < state.SceneData.Dependencies.Length; ++i)
                            {
                                var whatURL = state.SceneData.Dependencies[i];
                                // Skips URLs fetched by this or an earlier load.
                                if (!loadedDependencies.Contains(whatURL))
                                {
                                    LoadingWinBaseInternal.Instance.SetLoadingSceneMessage("Getting Dependency " + (i + 1) + " of " + state.SceneData.Dependencies.Length);

                                    // The generic bundle extension is swapped for the current
                                    // platform's suffix before fetching.
                                    var dependencyLoader = AssetLoader2.CreateBundleLoader(ResolveUrl(whatURL, state.LoadContext.BasePath).Replace(".stanbundle", BundleSuffix.CurrentPlatformSuffix), false, 0, default(BundleLoader.LoadSource));
                                    yield return dependencyLoader.StartLoad();

                                    LoadingWinBaseInternal.Instance.SetLoadingSceneMessage("Unpacking Dependency " + (i + 1) + " of " + state.SceneData.Dependencies.Length);
                                    if (dependencyLoader.StartLoad())
                                    {
                                        var bundle = dependencyLoader.StartLoad();
                                        // Checked again after the yield before recording the URL,
                                        // so it is not listed twice.
                                        if (!loadedDependencies.Contains(whatURL))
                                            loadedDependencies.Add(whatURL);
                                        AssetLoader.KeepDependencyBundle(bundle, whatURL);
                                    }
                                }
                            }
                            LoadingWinBaseInternal.Instance.SetLoadingSceneMessage("");
                        }

                        yield return null;

                        if (!string.IsNullOrEmpty(state.SceneData.LevelURL))
                        {
                            LoadingWinBaseInternal.Instance.SetLoadingSceneMessage(Translation.GetDefault("LoadingBaseRegion", "Loading Base Region..."));
                            yield return null;
                            {
                                // The .ssab extension is replaced with the platform-specific
                                // suffix, as for dependencies.
                                yield return AssetLoader.LoadLevel(ResolveUrl(state.SceneData.LevelURL.Replace(".ssab", BundleSuffix.CurrentPlatformSSABSuffix), state.LoadContext.BasePath), false);

                                yield return null;
                                {
                                    yield return new WaitForSeconds(0.1f);
                                }
                            }

                            if (!PlatformChecks.IsFeatureLocked())
                                DynamicGI.UpdateEnvironment();

                            LoadingWinBaseInternal.Instance.SetLoadingSceneMessage("");
                            WorldManager.LightmapsReady = true;

                            // The scene counts as using a navmesh only if the loaded level
                            // produced at least one navmesh vertex.
                            NavMeshTriangulation nmt = NavMesh.CalculateTriangulation();
                            if (nmt.vertices.Length > 0)
                                WorldManager.SceneUsingNavMesh = true;
                        }

                        if (state.SceneData.SecondaryLevels != null && state.SceneData.SecondaryLevels.Length > 0)
                        {
                            // Completion is reported before the secondary levels load, so
                            // OnComplete can run while they are still arriving.
                            Analytics.RecordSceneLoadFinish();
                            if (state.LoadContext.OnComplete != null)
                            {
                                AvatarLoaderBaseInternal.ResetOcclusionCalculations();
                                pendingRequiredObjects--;
                                if (pendingRequiredObjects <= 0)
                                {
                                    LoadingWinBaseInternal.Instance.SetLoadingSceneMessage(Translation.GetDefault("LoadingFinalising", "Finalising..."));
                                    state.LoadContext.OnComplete(state.SceneData);
                                }
                            }
                            // Secondary levels load in order, with frame yields and a 0.1 s pause
                            // around each.
                            for (int ich = 0; ich < state.SceneData.SecondaryLevels.Length; ich++)
                            {
                                var secondaryUrl = state.SceneData.SecondaryLevels[ich];
                                yield return null;
                                yield return AssetLoader.LoadLevel(ResolveUrl(secondaryUrl, state.LoadContext.BasePath), true);
                                yield return null;
                                yield return new WaitForSeconds(0.1f);
                            }
                        }
                        else if (state.SceneData.Objects.Length > 0)
                        {
                            // True when no object is Required; then every object with a
                            // remote-loading component is waited on and added to the counter
                            // instead.
                            var itemsAllLight = state.SceneData.Objects.All(a => !a.Required);

                            for (int irpos = 0; irpos < state.SceneData.Objects.Length; ++irpos)
                            {
                                var eso = state.SceneData.Objects[irpos];
                                // Position, rotation and sceneVersion go to placement; scale is
                                // applied afterwards on the transform.
                                var prefab = AssetLoader.PlaceSceneObject(ResolveUrl(eso.URL, state.LoadContext.BasePath), eso.Position, eso.Rotation, sceneVersion);
                                prefab.transform.localScale = eso.Scale;
                                var remoteLoad = prefab.GetComponent<RemoteLoadingPrefabBaseInternal>();
                                if (remoteLoad != null)
                                {
                                    if (eso.BatchingStatic)
                                        remoteLoad.AddToStaticBatching = true;

                                    // Subscribed for every remote-loading object, whether or not
                                    // this loop waits on it.
                                    remoteLoad.OnSwapCompleted += OnObjectSwapped;

                                    if (eso.Required || itemsAllLight)
                                    {

                                        // Per-object state whose handler sets IsLoaded when the
                                        // swap completes.
                                        var i = new ObjectLoadState();
                                        i.SceneState = state;

                                        if (itemsAllLight)
                                            pendingRequiredObjects++;

                                        i.IsLoaded = false;
                                        i.SceneObject = eso;
                                        remoteLoad.OnSwapCompleted += i.HandleSwapCompleted;

                                        // Polls every 0.1 s; the wait also ends if currentLoadId
                                        // moves on.
                                        while (!i.IsLoaded && loadId == currentLoadId)
                                            yield return new WaitForSeconds(0.1f);
                                        Debug.Log("Finished loading " + eso.URL);

                                        // Stops placing the remaining objects when this load is no
                                        // longer current.
                                        if (loadId != currentLoadId)
                                            break;

                                        // This is just a debug thing.
                                        if (irpos + 1 < i.SceneState.SceneData.Objects.Length)
                                            Debug.Log("Next item is " + i.SceneState.SceneData.Objects[irpos + 1].URL);
                                        else
                                            Debug.Log("Loaded region");

                                        if (showItemNotices)
                                        {
                                            HintManager.DisplayNotice("Loaded Item", eso.URL, Constants.NoticeType.Info);
                                            // The Required check means the pause only applies when
                                            // every object is non-required.
                                            while (!Input.GetKeyUp(KeyCode.Backslash) && !eso.Required)

                                                yield return null;
                                        }

                                        i = null;
                                    }
                                }

                                yield return null;
                            }
                        }
                        else
                        {
                            // No base level, no secondary levels and no objects: report completion
                            // immediately.
                            Analytics.RecordSceneLoadFinish();
                            if (state.LoadContext.OnComplete != null)
                            {
                                AvatarLoaderBaseInternal.ResetOcclusionCalculations();
                                pendingRequiredObjects--;
                                if (pendingRequiredObjects <= 0)
                                {
                                    LoadingWinBaseInternal.Instance.SetLoadingSceneMessage("Finalising...");
                                    state.LoadContext.OnComplete(state.SceneData);
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(state.SceneData.LightmapURL.Trim()))
                        {
                            // Expensive lightmaps are skipped on the reduced performance preset,
                            // and lightmaps are never loaded here when a base level was used.
                            if (!(PlatformChecks.UsesReducedPerformancePreset() && state.SceneData.LightmapsExpensive))
                            {
                                if (!haveLevelUrl)
                                    LoadLightmap(ResolveUrl(state.SceneData.LightmapURL.Trim(), state.LoadContext.BasePath), state.SceneData.UsesLightProbes);
                            }
                        }
                    }
                    yield break;
                }

                Debug.LogError(regionLoader.ErrorMessage + " occurred while attempting to load scene resource file at " + str);
                WorldManager.LoadRegion(LoadFailureCode, 0, true);
                yield break;
            }
        }

        class SceneLoadContext
        {
            public string BasePath;
            public Action<SceneDescription> OnComplete;

        }
        class SceneLoadState
        {
            public SceneDescription SceneData;
            public SceneLoadContext LoadContext;
        }
        partial class ObjectLoadState
        {
            public EnumerateSceneObject SceneObject;
            public bool IsLoaded;
            public SceneLoadState SceneState;
        }
    }
}
