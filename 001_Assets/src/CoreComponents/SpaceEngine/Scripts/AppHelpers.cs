/*
 * Holds state objects for immediate-mode GUI widgets, plus a few small helpers. Most nested
 * classes are plain field bags that callers keep between frames, and several of their collection
 * and string fields start empty rather than null. RoomActions runs the join flow: HandleUserRoom
 * either loads the existing room's world or asks AppBootstrap.CreateRoom for one and finishes in
 * HandleRegion, which loads the returned region.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    internal class DropdownUtils
    {
        /// <summary>
        /// Filter, SearchText and FilteredItems start as empty values rather than null, so a
        /// dropdown can be drawn on its first frame before anything is typed.
        /// </summary>
        public class DropdownState
        {
            public string Title;
            public string Tooltip;
            public float Width;
            public float Height;
            public List<string> Items;
            public Action<string> SelectHandler;
            public int SelectedIndex;
            public GUIContent Content;
            public bool IsOpen;
            public string Filter = "";
            public Vector2 ScrollPosition = Vector2.zero;
            public Vector2 ItemSize = Vector2.zero;
            public string SearchText = "";
            public List<string> FilteredItems = new List<string>();
        }
    }

    internal class AchievementSorting
    {
        private static int _windowId;

        public class ListViewState
        {
            public int SelectedIndex;
            public Vector2 ScrollPosition = Vector2.zero;
            public Vector2 ItemSize = Vector2.zero;
            public Dictionary<int, bool> ExpandedStates = new Dictionary<int, bool>();
            public Dictionary<int, string[]> ItemTags = new Dictionary<int, string[]>();
            public string Filter = "";
        }

        internal static int GetCategory(Achievement achievement)
        {
            return achievement.Category;
        }

        internal static string GetGroup(Achievement achievement)
        {
            return achievement.Group;
        }
    }

    internal class RoomActions
    {
        private static int _windowId;
        private static bool _isJoining;

        public class RankRoomState
        {
            public RankRoom Room;
            public Vector2 ListScroll = Vector2.zero;
        }

        internal static void HandleUserRoom(UserRoom room)
        {
            // An existing room goes straight to its world using BackgroundID rather than an ID of
            // the room itself, and _isJoining is cleared as that load starts.
            if (room.HasRoom)
            {
                _isJoining = false;
                WorldManager.LoadWorld(room.BackgroundID, 0, false);
                return;
            }

            HintManager.ShowNotice("My Space", "Creating your space...", Constants.NoticeType.Info);
            // With no room yet, creation is requested under a name built from the avatar ID, so
            // avatar 42 gives "room_42"; HandleRegion is the callback that finishes the join.
            AppBootstrap.CreateRoom(HandleRegion, "room_" + Session.AvatarID, 3);
        }

        /// <summary>
        /// Callback for room creation: the new region's ID is loaded as the world, and _isJoining
        /// is cleared the same way as on the existing-room path.
        /// </summary>
        internal static void HandleRegion(Region region)
        {
            _isJoining = false;
            WorldManager.LoadWorld(region.ID, 0, false);
        }
    }

    internal partial class ActivityRewardViews
    {
        public class ActivityRewardViewState
        {
            public Texture2D Icon;
            public string Title;
            public int RewardId;
            public ActivityReward[] Rewards;
            public int Level;
            public int Count;
            public Action OnClaim;
            public Action OnComplete;
            public int Progress;
            public int Total;
            public Vector2 ScrollPosition = Vector2.zero;
        }
    }

    internal class LayoutHelpers
    {
        public class LayoutState
        {
        }
    }

    internal class SceneHelpers
    {
        public class SceneState
        {
        }
    }

    internal partial class WindowHelpers
    {
    }

    internal class ScrollHelpers
    {
        private static int _windowId;

        public class ScrollState
        {
            public Vector2 ViewScroll = Vector2.zero;
        }
    }
}
