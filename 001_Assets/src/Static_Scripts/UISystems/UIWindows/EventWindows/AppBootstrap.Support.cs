using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Reports a user ("report") or asks to kick him out ("kick"); iskick is 1 when he is to be kicked.
        /// </summary>
        internal static void ReportAbuse(string category, uint userId, string reason, Action<ReportAbuseResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("category", category);
            form.AddField("id", userId.ToString());
            form.AddField("reason", reason ?? "");
            Request<ReportAbuseResponse>("abuse/report/", form, callback, e => callback(new ReportAbuseResponse { message = e }));
        }

        internal static void PostIssue(string title, string description, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("title", title);
            form.AddField("description", description);
            Request<GenericResponse>("support/issue/", form, callback, null);
        }
    }
}
