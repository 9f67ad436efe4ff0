using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Saves the customisation of an item in the user's inventory (by its PlayerGameItemID).
        /// </summary>
        internal static void UpdateItemInInventory<T>(int playerGameItemId, T customisation, Action<GenericResponse> callback) where T : class
        {
            WWWForm form = new WWWForm();
            form.AddField("id", playerGameItemId);
            form.AddField("customization", customisation == null ? "" : Serialize(customisation));
            Request<GenericResponse>("inventory/update/", form, r => { if (callback != null) callback(r); }, e => { if (callback != null) callback(new GenericResponse { Code = 0, Message = e }); });
        }

        /// <summary>
        /// Removes an item from the user's inventory (by its PlayerGameItemID).
        /// </summary>
        internal static void DeleteItemFromInventory(int playerGameItemId, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", playerGameItemId);
            Request<GenericResponse>("inventory/delete/", form, r => { if (callback != null) callback(r); }, e => { if (callback != null) callback(new GenericResponse { Code = 0, Message = e }); });
        }
    }
}
