using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        private static readonly Dictionary<int, PlayerAvatar> outfitCache = new Dictionary<int, PlayerAvatar>();

        /// <summary>
        /// An avatar template: from the local resources (AvatarTemplates/id) when shipped with the client, else from the server.
        /// </summary>
        internal static void GetPlayerAvatarFromLocal(int templateId, Action<PlayerAvatar> onAvatar)
        {
            TextAsset local = Resources.Load<TextAsset>("AvatarTemplates/" + templateId);
            if (local != null)
            {
                onAvatar(Deserialize<PlayerAvatar>(local.text));
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("id", templateId);
            Request<PlayerAvatar>("avatar/template/", form, onAvatar, null);
        }

        /// <summary>
        /// A user's current avatar (appearance and worn clothes).
        /// </summary>
        internal static void GetPlayerAvatar(uint userId, Action<PlayerAvatar> onAvatar)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            Request<PlayerAvatar>("avatar/get/", form, onAvatar, null);
        }

        /// <summary>
        /// A saved outfit by its player-avatar ID; kept once loaded, unless forceLive asks for the server's current copy.
        /// </summary>
        internal static void GetPlayerAvatar(int playerAvatarId, Action<PlayerAvatar> onAvatar, bool forceLive)
        {
            PlayerAvatar cached;
            if (!forceLive && outfitCache.TryGetValue(playerAvatarId, out cached))
            {
                onAvatar(cached);
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("id", playerAvatarId);
            Request<PlayerAvatar>("avatar/outfit/", form, avatar =>
            {
                outfitCache[playerAvatarId] = avatar;
                onAvatar(avatar);
            }, null);
        }

        /// <summary>
        /// A random default clothing item for a slot ("top", "bottom") that fits the logged-in avatar's gender.
        /// </summary>
        internal static void LoadRandomClothingItemWithSlot(Action<PlayerClothesItem> onItem, string slot)
        {
            WWWForm form = new WWWForm();
            form.AddField("slot", slot);
            form.AddField("gender", (int)Session.AvatarGender);
            Request<PlayerClothesItem>("avatar/randomclothing/", form, onItem, null);
        }

        /// <summary>
        /// Changes the logged-in avatar's gender; onChanged runs once the server has accepted it.
        /// </summary>
        internal static void ChangeGender(Gender gender, Action onChanged)
        {
            WWWForm form = new WWWForm();
            form.AddField("gender", (int)gender);
            Request<GenericResponse>("avatar/gender/", form, r =>
            {
                if (r.Code != 1)
                {
                    HintManager.ShowNotice("Gender", r.Message, Constants.NoticeType.Info);
                    return;
                }
                Session.AvatarGender = gender;
                onChanged();
            }, null);
        }
    }
}
