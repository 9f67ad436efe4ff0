using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace App
{
    internal static partial class WorldManager
    {
        private static CoRoutineExecutorBaseInternal loader;

        /// <summary>
        /// Loads a region: its data from the server, then its scene (SceneLoader), then the startup steps.
        /// </summary>
        /// <param name="backgroundId">The region (background) to load.</param>
        /// <param name="instanceId">The instance of the region, 0 for the shared one.</param>
        /// <param name="force">Load even while another load is pending.</param>
        internal static void Deserialise(int backgroundId, int instanceId, bool force)
        {
            // Force starts another load even while one is pending.
            if (requestPending && !force)
            {
                Debug.LogWarning("A region load is already pending; not loading " + backgroundId);
                return;
            }

            requestPending = true;
            currentInstanceId = instanceId;
            LoadingInProgress = true;
            Debug.Log("Loading region " + backgroundId);
            AppBootstrap.LoadRegion(backgroundId, instanceId, OnRegionData, error =>
            {
                Debug.LogError("Unable to load region " + backgroundId + ": " + error);
                LoadingInProgress = false;
                OnOperationFailed();
            });
        }

        internal static void LoadWorld(int backgroundId, int instanceId, bool force)
        {
            Deserialise(backgroundId, instanceId, force);
        }

        // Loads another region (the scene loader's fallback after a failure).
        internal static void LoadRegion(int backgroundId, int instanceId, bool force)
        {
            LoadWorld(backgroundId, instanceId, force);
        }

        // Tells the user why the region cannot load.
        internal static void ShowLoadError(string message)
        {
            Debug.LogWarning(message);
            if (LoadingWinBaseInternal.Instance != null)
            {
                LoadingWinBaseInternal.Instance.SetLoadingSceneMessage(message);
            }
        }

        private static void OnRegionData(Region region)
        {
            // An ID of 0 or less means there is no such region. It takes the same failure path as
            // a request error.
            if (region.ID <= 0)
            {
                Debug.LogError("No such region; the server answered region " + region.ID);
                LoadingInProgress = false;
                OnOperationFailed();
                return;
            }

            // Recorded before ClearScene, which sets CurrentRegion to null.
            if (CurrentRegion != null) pendingIds.Add(CurrentRegion.ID);   // the regions this visit came from
            ClearScene();
            // Assigned after ClearScene, which would otherwise null the new region.
            CurrentRegion = region;
            // Changes on every region switch.
            sceneVersion++;
            Debug.Log("Region data: " + region.Name + " (" + region.ID + "), scene " + region.URL);

            if (LoadingWinBaseInternal.Instance != null)
            {
                LoadingWinBaseInternal.Instance.ShowLoadingSceneUI(region.Name, "", "empty", null, region.Description);
            }

            // Built once and reused by every later load.
            if (loader == null)
            {
                loader = CoRoutineExecutorBaseInternal.Build("WorldManager");
            }
            loader.RunRoutine(SceneLoader.LoadScene(AppBootstrap.GetAssetUrl(region.URL), OnSceneLoaded));
        }

        // Region finished loading: the loading screen goes and the loaded handlers are told.
        private static void OnRegionLoaded()
        {
            Debug.Log("Region loaded: " + GetRegionName());
            if (LoadingWinBaseInternal.Instance != null)
            {
                LoadingWinBaseInternal.Instance.HideLoadingSceneUI();
            }
            if (loadedHandlers != null)
            {
                loadedHandlers();
            }
        }

        // A spawn point has created the local player.
        internal static void RegisterPlayer(GameObject player)
        {
            // The component may sit on a child. If there is none, SetPlayer gets null.
            SetPlayer(player.GetComponentInChildren<AvatarComponentBaseInternal>());
        }

        internal static AvatarComponentBaseInternal GetLocalPlayer()
        {
            return GetPlayer();
        }

        internal static Region GetCurrent()
        {
            return CurrentRegion;
        }

        internal static bool IsBusy()
        {
            return LoadingInProgress || requestPending;
        }

        /// <summary>
        /// Removes the current region: its tracked objects and avatars, landmarks and data.
        /// </summary>
        internal static void ClearScene()
        {
            // The unloaded handlers hear each key before its objects are destroyed. Object.Destroy
            // takes effect at the end of the frame, and objects already destroyed compare equal to
            // null and are skipped.
            foreach (KeyValuePair<uint, List<Object>> tracked in trackedObjects)
            {
                if (objectUnloadedHandlers != null)
                {
                    objectUnloadedHandlers(tracked.Key);
                }
                foreach (Object obj in tracked.Value)
                {
                    if (obj != null)
                    {
                        Object.Destroy(obj);
                    }
                }
            }
            // Cleared after the loop, since removing entries while enumerating the dictionary
            // would throw.
            trackedObjects.Clear();

            foreach (GameObject avatar in avatarObjects.Values)
            {
                if (avatar != null)
                {
                    Object.Destroy(avatar);
                }
            }
            avatarObjects.Clear();
            avatarComponents.Clear();

            landmarkMarkers.Clear();
            // Landmarks becomes an empty array rather than null, while Features becomes null.
            Landmarks = new Landmark[0];
            Features = null;
            sceneDatabase = null;
            CurrentRegion = null;
        }
    }
}
