using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Comments on an image of a user's album, addressed to the given user (the owner, or the one replied to).
        /// </summary>
        internal static void SendImageComment(uint toUserId, string text, int imageId, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("to", toUserId.ToString());
            form.AddField("content", text);
            form.AddField("image", imageId);
            Request<GenericResponse>("album/comment/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
