/*
 * Builds quest requests to the server. Most of them send the quest id as "quest" through
 * QuestCall, plus at most one more field. The response is handed to Request together with the
 * caller's callback, typed as GenericResponse, GameReward, Quest or QuestList. Progress builds its
 * own form because it needs two extra fields. The full quest list is requested with no form at
 * all.
 */
using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Adds field only when it is given, and sends a null value as an empty string. Every
        /// request passes null as the fourth argument to Request.
        /// </summary>
        private static void QuestCall<T>(string call, int questId, Action<T> callback, string field = null, string value = null) where T : class
        {
            WWWForm form = new WWWForm();
            form.AddField("quest", questId);
            if (field != null) form.AddField(field, value ?? "");
            Request<T>(call, form, callback, null);
        }

        internal static void RequestQuestAccept(int questId, int nextStep, Action<GenericResponse> callback)
        {
            // The step that follows acceptance is sent as "step".
            QuestCall("quest/accept/", questId, callback, "step", nextStep.ToString());
        }

        internal static void RequestQuestProgress(int questId, int step, string additional, Action<GenericResponse> callback)
        {
            // Built directly because it sends two fields beyond the quest id. A null additional is
            // sent as an empty string.
            WWWForm form = new WWWForm();
            form.AddField("quest", questId);
            form.AddField("step", step);
            form.AddField("additional", additional ?? "");
            Request<GenericResponse>("quest/progress/", form, callback, null);
        }

        internal static void RequestQuestGetReward(int questId, Action<GameReward> onReward)
        {
            QuestCall("quest/reward/", questId, onReward);
        }

        /// <summary>
        /// Hands an item of the user's inventory (by its ItemID) to a quest step; the answer is the step's reward.
        /// </summary>
        internal static void RequestQuestTurnInItem(int questId, int itemId, Action<GameReward> onReward)
        {
            QuestCall("quest/turnin/", questId, onReward, "item", itemId.ToString());
        }

        internal static void RequestQuestGetAll(Action<QuestList> onQuests)
        {
            // No form is sent, because the request needs no quest id.
            Request<QuestList>("quest/all/", null, onQuests, null);
        }

        internal static void RequestQuestGetQuest(int questId, Action<Quest> onQuest)
        {
            QuestCall("quest/get/", questId, onQuest);
        }

        internal static void RequestQuestAbandon(int questId, Action<GenericResponse> callback)
        {
            QuestCall("quest/abandon/", questId, callback);
        }
    }
}
