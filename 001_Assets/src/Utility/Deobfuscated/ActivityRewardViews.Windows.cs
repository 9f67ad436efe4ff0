/*
 * Opens an activity's start window and draws the body shared by the start and result windows. The
 * start window builds a reward line and a button label from the costs and rewards, and Draw lays
 * out fixed-position labels through the draw callback handed to the dock window.
 */
using System;
using UnityEngine;

namespace App
{
    internal partial class ActivityRewardViews
    {
        // The activity's start window: preview, description, cost and rewards; Start or Cancel.
        internal static int OpenStartWindow(Texture2D icon, string description, int miosCost, ActivityReward[] rewards, int progress, int total, int miosRewardBase, int miosRewardBonus, Action onStart, Action onCancel)
        {
            ActivityRewardViewState state = new ActivityRewardViewState { Icon = icon, Title = description, Rewards = rewards, Progress = progress, Total = total };
            // A bonus turns the reward into a range: base 10 with bonus 5 gives "Reward: 10 - 15
            // Mios". Progress is added only when total is positive.
            string text = "Reward: " + miosRewardBase + (miosRewardBonus > 0 ? " - " + (miosRewardBase + miosRewardBonus) : "") + " Mios" + (total > 0 ? "   Progress: " + progress + "/" + total : "");
            return DockWindow.OpenDockOkCancelWindow("Activity", 480, 400, () => Draw(state.Icon, state.Title, text, state.Rewards),
                miosCost > 0 ? "Start (" + miosCost + " Mios)" : "Start", onStart, "Cancel", onCancel);
        }

        // Preview image, text, a line under it and the item rewards, inside a dock window 480 wide.
        internal static void Draw(Texture2D icon, string title, string line, ActivityReward[] rewards)
        {
            if (icon != null)
                GUI.DrawTexture(new Rect(10, 25, 460, 150), icon);
            GUI.Label(new Rect(10, 180, 460, 45), title);
            GUI.Label(new Rect(10, 225, 460, 20), line);
            // At most four rewards are listed, 20 pixels apart starting at y 250; a null array
            // lists none.
            for (int i = 0; rewards != null && i < rewards.Length && i < 4; i++)
                GUI.Label(new Rect(20, 250 + i * 20, 450, 20), rewards[i].Amount + " x " + rewards[i].Name);
        }
    }
}
