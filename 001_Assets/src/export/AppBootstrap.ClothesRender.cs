using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Saves a painted clothing item: its customisation and its baked texture and thumbnail (PNG uploads).
        /// </summary>
        internal static void UpdateClothesRender(int playerItemId, ClothesCustomisationData customisation, Texture2D albedo, Texture2D thumb, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", playerItemId);
            form.AddField("customization", Serialize(customisation));
            form.AddBinaryData("albedo", albedo.EncodeToPNG(), "albedo.png", "image/png");
            form.AddBinaryData("thumb", thumb.EncodeToPNG(), "thumb.png", "image/png");
            Request<GenericResponse>("inventory/render/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
