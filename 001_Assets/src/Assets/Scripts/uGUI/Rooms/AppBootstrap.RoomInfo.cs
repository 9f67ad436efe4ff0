using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// A room's (region's) profile with its members; region 0 is the grid's default region.
        /// </summary>
        internal static void GetRoomInfo(int roomId, Action<RoomProfile> onProfile)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", roomId);
            Request<RoomProfile>("region/profile/", form, onProfile, null);
        }

        internal static void GetRegionProfile(int regionId, Action<RoomProfile> onProfile)
        {
            GetRoomInfo(regionId, onProfile);
        }

        /// <summary>
        /// Likes a room, once per user.
        /// </summary>
        internal static void AddRoomLikes(Action<GenericResponse> callback, int roomId)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", roomId);
            Request<GenericResponse>("region/like/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        /// <summary>
        /// The public regions of a map category, whose names contain the search text.
        /// </summary>
        internal static void GetPublicRegions(Action<PublicRegions> onRegions, string category, string search)
        {
            WWWForm form = new WWWForm();
            form.AddField("category", category ?? "");
            form.AddField("search", search ?? "");
            Request<PublicRegions>("region/public/", form, onRegions, null);
        }

        /// <summary>
        /// A user's regions, with the limits of the user's subscription.
        /// </summary>
        internal static void FetchRoomList(uint userId, Action<UserRegions> onRooms)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            Request<UserRegions>("region/user/", form, onRooms, null);
        }
    }
}
