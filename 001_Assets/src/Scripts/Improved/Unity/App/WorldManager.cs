using System;
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using System.Threading;
using Ionic.Zip;

namespace App
{
    internal static partial class WorldManager
    {
        private static Landmark[] landmarks;
        private static Texture2D nextLoadingLogo;
        public static readonly Dictionary<uint, AvatarComponentBaseInternal> avatarComponents =
            new Dictionary<uint, AvatarComponentBaseInternal>();

        private static Action<uint> objectLoadedHandlers;
        private static Action<uint> objectUnloadedHandlers;
        private static Action loadedHandlers;
        private static bool loadingInProgress;

        public static readonly Dictionary<uint, GameObject> avatarObjects =
            new Dictionary<uint, GameObject>();

        private static bool sceneUsingLightProbes;
        private static bool sceneUsingLightMaps;
        private static bool lightmapsReady;
        private static bool sceneUsingNavMesh;
        private static SceneObjectDatabaseBaseInternal sceneDatabase;
        public static int sceneVersion = 0;
        private static int databaseVersion = -1;
        private static RegionFeatures features;

        public class LandmarkMarker
        {
            public Vector3 Position;
            public GameObject Target;
            public float Radius;
        }

        private static readonly List<LandmarkMarker> landmarkMarkers = new List<LandmarkMarker>(50);

        private static readonly Dictionary<uint, List<Object>> trackedObjects =
            new Dictionary<uint, List<Object>>();

        public static GameObject primaryObject;
        public static GameObject secondaryObject;
        private static Region currentRegion;
        internal static bool allowPlayerSearch = true;
        private static bool requestPending;
        public static List<int> pendingIds = new List<int>();
        private static bool isDragging;
        private static Vector3 dragStart;
        private static Quaternion dragStartRotation;
        private static AvatarComponentBaseInternal playerAvatar;

        static WorldManager()
        {
            Debug.Log("Constructing WorldManager");
            Landmarks = new Landmark[0];
            if (playerAvatar == null)
            {

                var player = GameObject.Find("PlayerChar");

                if (player == null)
                {

                    player = GameObject.Find("Player Avatar");

                }

                if (player != null)
                {

                    SetPlayer(player.GetComponentInChildren<AvatarComponentBaseInternal>());

                }
            }
        }

        public static Landmark[] Landmarks
        {
            get { return landmarks; }
            private set { landmarks = value; }
        }

        public static Texture2D NextLoadingLogo
        {
            private get { return nextLoadingLogo; }
            set { nextLoadingLogo = value; }
        }

        public static void AddObjectLoadedHandler(Action<uint> value)
        {
            Action<uint> action = objectLoadedHandlers;
            Action<uint> action2;
            do
            {
                action2 = action;
                Action<uint> value2 = (Action<uint>) Delegate.Combine(action2, value);
                action = Interlocked.CompareExchange<Action<uint>>(ref objectLoadedHandlers, value2, action2);
            } while (action != action2);
        }

        public static void RemoveObjectLoadedHandler(Action<uint> value)
        {
            Action<uint> action = objectLoadedHandlers;
            Action<uint> action2;
            do
            {
                action2 = action;
                Action<uint> value2 = (Action<uint>) Delegate.Remove(action2, value);
                action = Interlocked.CompareExchange<Action<uint>>(ref objectLoadedHandlers, value2, action2);
            } while (action != action2);
        }

        public static void AddObjectUnloadedHandler(Action<uint> value)
        {
            Action<uint> action = objectUnloadedHandlers;
            Action<uint> action2;
            do
            {
                action2 = action;
                Action<uint> value2 = (Action<uint>) Delegate.Combine(action2, value);
                action = Interlocked.CompareExchange<Action<uint>>(ref objectUnloadedHandlers, value2, action2);
            } while (action != action2);
        }

        public static void RemoveObjectUnloadedHandler(Action<uint> value)
        {
            Action<uint> action = objectUnloadedHandlers;
            Action<uint> action2;
            do
            {
                action2 = action;
                Action<uint> value2 = (Action<uint>) Delegate.Remove(action2, value);
                action = Interlocked.CompareExchange<Action<uint>>(ref objectUnloadedHandlers, value2, action2);
            } while (action != action2);
        }

        public static void AddObjectLoadedHandler(Action value)
        {
            Action action = loadedHandlers;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action) Delegate.Combine(action2, value);
                action = Interlocked.CompareExchange<Action>(ref loadedHandlers, value2, action2);
            } while (action != action2);
        }

        public static void RemoveObjectLoadedHandler(Action value)
        {
            Action action = loadedHandlers;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action) Delegate.Remove(action2, value);
                action = Interlocked.CompareExchange<Action>(ref loadedHandlers, value2, action2);
            } while (action != action2);
        }

        public static bool LoadingInProgress
        {
            get { return loadingInProgress; }
            private set { loadingInProgress = value; }
        }

        public static bool SceneUsingLightProbes
        {
            get { return sceneUsingLightProbes; }
            set { sceneUsingLightProbes = value; }
        }

        public static bool SceneUsingLightMaps
        {
            get { return sceneUsingLightMaps; }
            set { sceneUsingLightMaps = value; }
        }

        public static bool LightmapsReady
        {
            get { return lightmapsReady; }
            set { lightmapsReady = value; }
        }

        public static bool SceneUsingNavMesh
        {
            get { return sceneUsingNavMesh; }
            set { sceneUsingNavMesh = value; }
        }

        public static ObjectDatabase GetDatabase()
        {
            if (sceneDatabase == null)
            {

                if (databaseVersion < sceneVersion)
                {

                    sceneDatabase = Object.FindObjectOfType<SceneObjectDatabaseBaseInternal>();
                    databaseVersion = sceneVersion;

                }
            }

            if (sceneDatabase != null)
            {

                return sceneDatabase.Database;

            }
#if UNITY_EDITOR
            else
            {

                if (SceneManager.GetActiveScene().name != "world_entry" && SceneManager.GetActiveScene().name != "splash")
                {

                    Debug.LogWarning(
                        "Warning: Accessing WorldManager.Database when there is no active database. If there is an active database in the editor, make sure there is an object in the scene with a SceneObjectDatabaseBaseInternal component!");

                }
            }
#endif

            return null;
        }

        public static RegionFeatures Features
        {
            get { return features; }
            set { features = value; }
        }

        public static AvatarComponentBaseInternal GetPlayer()
        {
            if (allowPlayerSearch)
            {

                if (playerAvatar == null)
                {

                    Debug.LogWarning("Unable to find PlayerChar in scene, searching...");

                    var player = GameObject.Find("PlayerChar");

                    if (player != null)
                    {

                        playerAvatar = player.GetComponentInChildren<AvatarComponentBaseInternal>();

                    }

                    if (playerAvatar == null)
                    {

                        Debug.LogError("Unable to find a PlayerChar in the scene!");

                    }
                }
            }

            return playerAvatar;
        }

        private static void SetPlayer(AvatarComponentBaseInternal avatar)
        {
            playerAvatar = avatar;
        }

        private static Region CurrentRegion
        {
            get { return currentRegion; }
            set { currentRegion = value; }
        }

        internal static bool HasRegion()
        {
            return CurrentRegion != null;
        }

        internal static int GetSceneId()
        {
            if (CurrentRegion == null)
            {

                if (!allowPlayerSearch)
                {

                    Debug.LogWarning("Returning scene ID of '-1' which is invalid.");

                }

                return -1;
            }

            return CurrentRegion.ID;
        }

        internal static int GetRegionId()
        {
            if (CurrentRegion == null)
            {

                if (!allowPlayerSearch)
                {

                    Debug.LogWarning("Returning scene ID of '1' which is invalid.");

                }

                Debug.LogWarning("Returning negative region ID - as we have not yet logged in.");

                return -1;
            }

            return CurrentRegion.RegionID;
        }

        internal static int GetThemeId()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.ThemeID;

            }

            return -1;
        }

        internal static int GetLikes()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.Likes;

            }

            return 0;
        }

        internal static int GetVisits()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.Visits;

            }

            return 0;
        }

        internal static int GetVotes()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.Votes;

            }

            return 0;
        }

        internal static int GetMaxFileSize()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.MaxFileSize;

            }

            return 0;
        }

        internal static int GetUsedFileSize()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.UsedFileSize;

            }

            return 0;
        }

        internal static int GetTemplateFileSize()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.TemplateFileSize;

            }

            return 0;
        }

        internal static uint GetOwnerId()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.OwnerID;

            }

            return 0;
        }

        internal static int GetVoip()
        {
            if (CurrentRegion != null)
            {

                return CurrentRegion.Voip;

            }

            return 0;
        }

        internal static void SetVoip(int voip)
        {
            if (CurrentRegion != null)
            {

                CurrentRegion.Voip = voip;

            }
        }

        internal static bool IsRegionOwner()
        {
            if (CurrentRegion == null)
            {

                return allowPlayerSearch;

            }

            return CurrentRegion.OwnerID == Session.AvatarID;
        }

        internal static string GetRegionName()
        {
            if (CurrentRegion == null)
            {

                return "Unknown";

            }

            return CurrentRegion.Name;
        }

        internal static string GetRegionUrl()
        {
            if (CurrentRegion == null)
            {

                return AppBootstrap.BaseUrl.Replace("worldapi", "");

            }

            return AppBootstrap.BaseUrl.Replace("worldapi",
                "locations/" + (!string.IsNullOrEmpty(CurrentRegion.UrlSlug)
                    ? CurrentRegion.UrlSlug
                    : CurrentRegion.ID.ToString()));
        }

        internal static bool IsFlyingAllowed()
        {
            if (Features == null)
            {

                return true;

            }

            return !Features.DisableFlying;
        }

        internal static bool IsRunningAllowed()
        {
            if (Features == null)
            {

                return true;

            }

            return !Features.DisableRunning;
        }

        private static void OnSceneLoaded(SceneDescription description)
        {
            Debug.Log("Scene Loading has completed");
            Landmarks = description.Landmarks;
            StartupHelpers.RunStartupSteps();
            OnRegionLoaded();
            LoadingInProgress = false;
            requestPending = false;
            AssetLoader.ResetAfterRegionLoad();
        }

        private static void OnTwitterAuth(TwitterAuth auth)
        {

            if (auth.IsAuthorized == "true")
            {
                UIManager.PhotoWin.IsTwitterLogin = true;
            }
            else if (auth.IsAuthorized == "false")
            {
                UIManager.PhotoWin.IsTwitterLogin = false;
            }
        }

        private static void OnDownloadForced()
        {
            requestPending = false;
            UIManager.DownloadWin.ForceShowDownload();
        }

        private static void OnOperationFailed()
        {
            requestPending = false;
        }

        private static void OnOperationCancelled()
        {
            requestPending = false;
        }
    }
}
