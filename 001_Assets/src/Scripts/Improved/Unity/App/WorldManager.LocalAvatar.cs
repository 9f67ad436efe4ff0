using System;

namespace App
{
    internal static partial class WorldManager
    {
        private static Action<uint> avatarRemovedHandlers;

        // The local player's avatar goes by these names in the callers; all are GetPlayer().
        internal static AvatarComponentBaseInternal GetLocalEntityPlayer()
        {
            return GetPlayer();
        }

        internal static AvatarComponentBaseInternal GetLocalAvatarComponent()
        {
            return GetPlayer();
        }

        internal static AvatarComponentBaseInternal GetSelf()
        {
            return GetPlayer();
        }

        internal static string GetPlayerName(uint avatarId)
        {
            AvatarComponentBaseInternal avatar;
            if (avatarComponents.TryGetValue(avatarId, out avatar) && avatar != null)
            {
                return avatar.Username;
            }
            return avatarId == Session.AvatarID ? Session.UserName : "";
        }

        // Called with the avatar's id when a remote avatar leaves the region.
        internal static void AddAvatarDelegate(Action<uint> onRemoved)
        {
            avatarRemovedHandlers += onRemoved;
        }

        // A remote avatar has left: it is forgotten and destroyed, and the handlers are told.
        internal static void RemoveAvatar(uint avatarId)
        {
            UnityEngine.GameObject avatar;
            if (avatarObjects.TryGetValue(avatarId, out avatar) && avatar != null)
            {
                UnityEngine.Object.Destroy(avatar);
            }
            avatarObjects.Remove(avatarId);
            avatarComponents.Remove(avatarId);
            if (avatarRemovedHandlers != null)
            {
                avatarRemovedHandlers(avatarId);
            }
        }

        // Moves the user to another region (background) and instance.
        internal static void SetCurrentBackgroundById(int backgroundId, int instanceId, bool force)
        {
            LoadWorld(backgroundId, instanceId, force);
        }

        // The region last loaded, -1 before any.
        internal static int LastRegion()
        {
            return CurrentRegion != null ? CurrentRegion.ID : -1;
        }
    }
}
