using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Whether a user (0: the logged-in user) has a private room, and which.
        /// </summary>
        internal static void CreateRoom(Action<UserRoom> onRoom, uint userId)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            Request<UserRoom>("room/check/", form, onRoom, null);
        }

        /// <summary>
        /// Creates the logged-in user's private room from a template theme; the answer is the new region.
        /// </summary>
        internal static void CreateRoom(Action<Region> onCreated, string name, int templateTheme)
        {
            WWWForm form = new WWWForm();
            form.AddField("name", name ?? "");
            form.AddField("theme", templateTheme);
            Request<Region>("room/create/", form, onCreated, null);
        }

        /// <summary>
        /// Gives the logged-in user's private room another theme.
        /// </summary>
        internal static void UpdatePrivateTheme(Action<GenericResponse> callback, int themeId)
        {
            WWWForm form = new WWWForm();
            form.AddField("theme", themeId);
            Request<GenericResponse>("room/theme/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        /// <summary>
        /// Saves the hotbar: the PlayerItemIDs of its slots, comma-separated, 0 for an empty slot.
        /// </summary>
        internal static void SaveHotBarItems(string items, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("items", items);
            Request<GenericResponse>("hotbar/save/", form, r =>
            {
                if (r.Code == 1) Session.HotBarItems = items;
                callback(r);
            }, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
