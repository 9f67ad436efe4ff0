using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// An activity's info: costs, rewards, the user's level, its settings and its stored values (activity 999: the scripts' persistence).
        /// </summary>
        internal static void RequestActivityInfo(int activityId, Action<ActivityInfo> onInfo)
        {
            GetActivityInfos(activityId, onInfo);
        }

        /// <summary>
        /// Submits the user's score of an activity (-1: aborted); the answer is the activity's ranking.
        /// </summary>
        internal static void SubmitActivityScore(int activityId, float score, Action<ActivityRank> onRank)
        {
            SendGameRequest(activityId, score, 0, onRank);
        }

        internal static void SendGameRequest(int activityId, float score, int xp, Action<ActivityRank> onRank)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", activityId);
            form.AddField("score", score.ToString(System.Globalization.CultureInfo.InvariantCulture));
            form.AddField("xp", xp);
            Request<ActivityRank>("activity/score/", form, onRank, null);
        }

        /// <summary>
        /// The activity's current ranking.
        /// </summary>
        internal static void SendGameRequest(int activityId, Action<ActivityRank> onRank)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", activityId);
            Request<ActivityRank>("activity/rank/", form, onRank, null);
        }

        /// <summary>
        /// Buys an item of an activity's shop with Mios, with the given data.
        /// </summary>
        internal static void SendGameRequest<T, TG>(int itemId, T data, Action<BuyGameItemResponse<T, TG>> onBought) where T : class where TG : class
        {
            BuyItem<T, TG>(itemId, false, data, onBought, e => Debug.LogWarning("Buying item " + itemId + ": " + e.Message), "", 0);
        }

        /// <summary>
        /// Starts an activity: its cost is paid; code 0 when the user can't.
        /// </summary>
        internal static void StartActivity(int activityId, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", activityId);
            Request<GenericResponse>("activity/start/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        /// <summary>
        /// Stores a value of the user's for an activity (activity 999: the scripts' persistence).
        /// </summary>
        internal static void StoreActivityValue(int activityId, string key, string value)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", activityId);
            form.AddField("key", key);
            form.AddField("value", value ?? "");
            Request<GenericResponse>("activity/value/", form, r => { if (r.Error) Debug.LogWarning("Storing " + key + ": " + r.Message); }, null);
        }

        internal static void SetActivityInfoSetting(int activityId, string parameter, string value, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", activityId);
            form.AddField("parameter", parameter);
            form.AddField("value", value ?? "");
            Request<GenericResponse>("activity/setting/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
