using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Issues a game's reward to the logged-in user; the server answers the reward it gave.
        /// </summary>
        internal static void IssuePrize(int gameId, int rewardId, Action<GameReward> onReward)
        {
            WWWForm form = new WWWForm();
            form.AddField("game", gameId);
            form.AddField("reward", rewardId);
            Request<GameReward>("activity/reward/issue/", form, onReward, null);
        }
    }
}
