using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Puts an item of the user's inventory up for auction at a starting price in Mios or Credits, for a duration in seconds.
        /// </summary>
        internal static void PostUserItemToAuction(int playerItemId, int mios, int credits, int durationSeconds, string name, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("item", playerItemId);
            form.AddField("mios", mios);
            form.AddField("credits", credits);
            form.AddField("duration", durationSeconds);
            form.AddField("name", name ?? "");
            Request<GenericResponse>("auction/post/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
