using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// A user's public profile.
        /// </summary>
        internal static void GetUserInfo(Action<UserProfile> onProfile, uint userId)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            Request<UserProfile>("user/profile/", form, onProfile, null);
        }

        /// <summary>
        /// The logged-in user's profile as the edit form shows it, with the titles and countries to choose from.
        /// </summary>
        internal static void GetUserEditingProfile(Action<EditingProfile> onProfile)
        {
            Request<EditingProfile>("user/profile/edit/", null, onProfile, null);
        }

        /// <summary>
        /// Saves the logged-in user's profile; gender is "M" or "F".
        /// </summary>
        internal static void SendUpdatingProfileRequest(Action<GenericResponse> callback, string title, string interests, string about, string realName, string city, int country, string gender)
        {
            WWWForm form = new WWWForm();
            form.AddField("title", title ?? "");
            form.AddField("interests", interests ?? "");
            form.AddField("about", about ?? "");
            form.AddField("realname", realName ?? "");
            form.AddField("city", city ?? "");
            form.AddField("country", country);
            form.AddField("gender", gender);
            Request<GenericResponse>("user/profile/update/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        /// <summary>
        /// Gives a user a social gold, silver or flower (Constants.Type), paid from the balance.
        /// </summary>
        internal static void BuySocialItem(uint userId, int type, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            form.AddField("type", type);
            Request<GenericResponse>("social/give/", form, r => { if (!r.Error) CurrentState = type; callback(r); }, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        internal static void RequestFriend(uint userId, string message, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            form.AddField("message", message ?? "");
            Request<GenericResponse>("friend/request/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        internal static void RemoveFriend(uint userId, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            Request<GenericResponse>("friend/remove/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
