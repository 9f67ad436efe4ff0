/*
 * Fetches a game reward from the server and makes sure its icon is cached on disk before handing
 * the reward on. GetReward posts the id. If the reward has an icon that is not yet on disk,
 * DownloadRewardIcon runs as a coroutine, saves the icon under the temporary cache, and then calls
 * back.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// A game reward; its icon, if any, is downloaded to GetGameRewardIconLocalPath before the callback.
        /// </summary>
        internal static void GetReward(int rewardId, Action<GameReward> onReward)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", rewardId);
            Request<GameReward>("reward/", form, reward =>
            {
                // When there is no icon, or the icon is already cached, the callback runs at once
                // without a download.
                if (string.IsNullOrEmpty(reward.RewardIcon) || File.Exists(GetGameRewardIconLocalPath(reward.RewardIcon)))
                    onReward(reward);
                else
                    MainMotor.RunRoutine(DownloadRewardIcon(reward, onReward));
            }, null);
        }

        private static IEnumerator DownloadRewardIcon(GameReward reward, Action<GameReward> onReward)
        {
            WWW www = new WWW(GetAssetUrl(reward.RewardIcon));
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                string path = GetGameRewardIconLocalPath(reward.RewardIcon);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, www.bytes);
            }
            else
            {
                Debug.LogWarning("Reward icon " + reward.RewardIcon + ": " + www.error);
            }
            // This runs after either branch, so the caller gets the reward even when the download
            // failed; the icon is then still missing on disk.
            onReward(reward);
        }

        /// <summary>
        /// Where a reward icon is kept on this machine.
        /// </summary>
        internal static string GetGameRewardIconLocalPath(string icon)
        {
            // Only the icon's file name is kept, so icons with the same name in different folders
            // share one cached file.
            return Path.Combine(Application.temporaryCachePath, "RewardIcons", Path.GetFileName(icon));
        }
    }
}
