/*
 * Builds the activity result window. It makes a summary line of the Mios earned plus today's and
 * all-time positions when the rank data has them. ActivityRewardViews.Draw draws the window body
 * inside an OK/cancel dock window, and the window's id is returned.
 */
using System;
using UnityEngine;

namespace App
{
    internal partial class ActivityRewardHolder
    {
        // The activity's result window: the text, the Mios earned, the rankings and rewards; Play again or Close.
        internal static int ShowRewards(Texture2D icon, string text, ActivityReward[] rewards, int earnedMios, ActivityRank rank, Action onPlayAgain)
        {
            ActivityRewardData data = new ActivityRewardData { Icon = icon, Title = text, Rewards = rewards, Points = earnedMios, Rank = rank };
            string line = "Earned " + data.Points + " Mios";
            // Each rank part is added only when it is present, so a null rank gives just the
            // earned line.
            if (rank != null && rank.MyRankToday != null)
                line += "   Today: #" + rank.MyRankToday.Number + " (" + rank.MyRankToday.Points + ")";
            if (rank != null && rank.MyRankAllTime != null)
                line += "   All time: #" + rank.MyRankAllTime.Number;
            return DockWindow.OpenDockOkCancelWindow("Activity", 480, 400, () => ActivityRewardViews.Draw(data.Icon, data.Title, line, data.Rewards),
                "Play again", onPlayAgain, "Close", null);
        }
    }
}
