using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Dresses an avatar in the given items of the user's inventory (PlayerGameItemIDs) with the given appearance; the answer is the avatar as saved.
        /// </summary>
        internal static void UpdatePlayerAvatarOutfit(uint avatarId, List<int> playerItemIds, PlayerAppearanceData appearance, Action<PlayerAvatar> onSaved, Action<GenericResponse> onError)
        {
            WWWForm form = new WWWForm();
            form.AddField("avatar", avatarId.ToString());
            form.AddField("items", string.Join(",", playerItemIds));
            form.AddField("appearance", appearance == null ? "" : Serialize(appearance));
            Request<PlayerAvatar>("avatar/outfit/save/", form, a =>
            {
                if (a.AvatarID != 0) onSaved(a);
                else onError(new GenericResponse { Code = 0, Message = "The outfit could not be saved: an item is not in your inventory." });
            }, e => onError(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
