using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App
{
    internal static partial class WorldManager
    {
        /// <summary>
        /// Set by Deserialise as soon as a load is accepted, before the region data arrives.
        /// </summary>
        private static int currentInstanceId;

        // More names of the local player's avatar in the callers; all are GetPlayer().
        internal static AvatarComponentBaseInternal GetLocalAvatar() => GetPlayer();
        internal static AvatarComponentBaseInternal GetSelfAvatar() => GetPlayer();
        internal static AvatarComponentBaseInternal GetMyAvatar() => GetPlayer();
        internal static AvatarComponentBaseInternal GetAvatarController() => GetPlayer();
        internal static AvatarComponentBaseInternal GetLeadAvatarController() => GetPlayer();
        internal static AvatarComponentBaseInternal GetSelfObject() => GetPlayer();
        internal static AvatarComponentBaseInternal GetWorldUser() => GetPlayer();
        internal static AvatarComponentBaseInternal GetLock() => GetPlayer();
        internal static AvatarComponentBaseInternal Me => GetPlayer();
        internal static AvatarComponentBaseInternal GetPlayerAvatar() => GetPlayer();

        // An avatar of the region by its id: the local player's or a remote one.
        internal static AvatarComponentBaseInternal GetAvatar(uint avatarId)
        {
            AvatarComponentBaseInternal avatar;
            // The local player is found through Session.AvatarID, not in avatarComponents. An
            // unknown id gives null.
            if (avatarId == Session.AvatarID)
            {
                return GetPlayer();
            }
            return avatarComponents.TryGetValue(avatarId, out avatar) ? avatar : null;
        }

        // The local avatar, whose transform gives the position (null before it is spawned).
        internal static AvatarComponentBaseInternal GetAvatarPosition() => GetPlayer();

        // The current region's background (scene) id under the callers' names.
        internal static int GetCurrentBackgroundID() => GetSceneId();
        internal static int GetActiveSceneBackgroundID() => GetSceneId();
        internal static int GetBackgroundObject() => GetSceneId();
        internal static int GetCurrentRoomId() => GetSceneId();
        internal static int GetRoomData() => GetSceneId();
        internal static int GetInstanceId() => currentInstanceId;
        internal static uint GetRegionOwnerID() => GetOwnerId();
        internal static string GetRoomName() => GetRegionName();
        internal static string CurrentScene => GetRegionName();
        internal static bool IsWaiting => IsBusy();
        internal static bool IsFlyEnabled() => IsFlyingAllowed();
        internal static bool IsRunEnabled() => IsRunningAllowed();
        internal static bool IsLocalAvatarOwner() => IsRegionOwner();

        // In the grid's default (spawn) region.
        internal static bool IsInSpawnRoom()
        {
            // False while there is no grid.
            return Session.Grid != null && GetSceneId() == Session.Grid.Defaultbgid;
        }

        // Moves the user to another region (background) and instance.
        internal static void AvatarSendToRoom(int backgroundId, int instanceId, bool force)
        {
            LoadWorld(backgroundId, instanceId, force);
        }

        internal static void EnterRoom(int backgroundId, int instanceId, bool force) => AvatarSendToRoom(backgroundId, instanceId, force);
        internal static void Portal(int backgroundId, int instanceId, bool force) => AvatarSendToRoom(backgroundId, instanceId, force);
        /// <summary>
        /// Not forced, so it is ignored while another region load is pending.
        /// </summary>
        internal static void UserSetRoom(int backgroundId) => AvatarSendToRoom(backgroundId, 0, false);

        // Loads another region, then puts the local player at the given place in it.
        internal static void ChangeBackground(int backgroundId, Vector3 position, Quaternion rotation)
        {
            System.Action arrive = null;
            // Declared before it is assigned so the lambda can remove itself: it runs once, on the
            // next object-loaded notification.
            arrive = () =>
            {
                RemoveObjectLoadedHandler(arrive);
                // If that notification belongs to another region, or this load was refused and a
                // later one arrived, the position is dropped.
                if (GetSceneId() != backgroundId)
                {
                    return;
                }
                AvatarComponentBaseInternal avatar = GetPlayer();
                if (avatar != null)
                {
                    avatar.TeleportTo(position, rotation);
                }
            };
            AddObjectLoadedHandler(arrive);
            AvatarSendToRoom(backgroundId, 0, false);
        }

        // The landmarks within range of a position, nearest first, at most count.
        internal static IEnumerable<LandmarkMarker> GetLandmarksInRange(Vector3 position, float range, int count)
        {
            // Distances are compared squared: range 20 allows sqrMagnitude up to 400. A count of 0
            // or less gives none. The query runs lazily, on landmarkMarkers as they are when it is
            // enumerated.
            return landmarkMarkers.Where(m => (m.Position - position).sqrMagnitude <= range * range)
                .OrderBy(m => (m.Position - position).sqrMagnitude).Take(count);
        }

        // An object spawned into the region: it goes with the region when the scene is cleared.
        internal static void TrackSpawnedObject(GameObject spawned)
        {
            List<Object> scene;
            // Spawned objects are kept under key 0. ClearScene reports that key to the unloaded
            // handlers and destroys the objects with the rest.
            if (!trackedObjects.TryGetValue(0, out scene))
            {
                trackedObjects[0] = scene = new List<Object>();
            }
            scene.Add(spawned);
        }

        // The voice chat has loaded in this region.
        internal static bool IsVoiceChatLoaded() => SpaceDFVoiceCore.Instance != null;

        // The camera holds still (a conversation), then goes back to following the player.
        internal static void DisableCameraOrbit() => CameraManager.SwitchToCamera(CameraType.FixedCam);
        internal static void ResetCameraPosition() => CameraManager.ReleaseCamera();

        // The exit window's title: how long this visit lasted.
        internal static string GetHeartbeatTooltip()
        {
            // SessionLength is in seconds and rounded down: 150 gives "2 minutes".
            return "You spent " + Mathf.FloorToInt(Analytics.SessionLength / 60f) + " minutes in " + GetRegionName();
        }
    }
}
