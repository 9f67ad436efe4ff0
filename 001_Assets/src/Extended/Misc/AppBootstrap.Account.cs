using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Whether this client build (release version, platform) must or may be upgraded, and where from.
        /// </summary>
        internal static void CheckVersion(int releaseVersion, string platform, Action<UpgradeInfo> onInfo)
        {
            WWWForm form = new WWWForm();
            form.AddField("version", releaseVersion);
            form.AddField("platform", platform);
            Request<UpgradeInfo>("version/check/", form, onInfo, null);
        }

        /// <summary>
        /// Links the logged-in (guest) account to an account of another platform (user ID and token there).
        /// </summary>
        internal static void LinkAccount(Platform platform, string platformUserId, string token, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("platform", platform.ToString());
            form.AddField("userid", platformUserId ?? "");
            form.AddField("token", token ?? "");
            Request<GenericResponse>("account/link/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        internal static void DeleteMail(int mailId, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", mailId);
            Request<GenericResponse>("mail/delete/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
