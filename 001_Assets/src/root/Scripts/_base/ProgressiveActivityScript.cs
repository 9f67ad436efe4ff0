/*
 * Runs an activity whose player items are loaded per achievement when it initialises, and whose
 * purchases are forwarded to AppBootstrap. The inventory request is asynchronous: PlayerItems is
 * replaced and HasLoadedInventory set only when its callback runs. Finishing with xp first
 * releases the player and the active-activity slot, then reports the score and opens the score
 * window once two chained requests have returned.
 */
using System;
using System.Collections.Generic;
using App;
using UnityEngine;

/// <typeparam name="T">The type of shop item data</typeparam>
public abstract class ProgressiveActivityScript<T, TGameItem> 
    : ActivityScript where T : class where TGameItem : class
{
    /// <summary>
    /// Stays false until the inventory callback has replaced PlayerItems.
    /// </summary>
    protected bool HasLoadedInventory;
    public List<GameItem<T, TGameItem>> PlayerItems = new List<GameItem<T, TGameItem>>();

    protected ProgressiveActivityScript()
    { // .ctor
        // do nothing
    } // .ctor


    #region	Doers

    protected override void Initialise()
    {
        RefreshInventory();

        base.Initialise();
    }

    protected void RefreshInventory()
    {
        AppBootstrap.GetGameInventory<T, TGameItem>(AchievementID, e =>
            {
                PlayerItems = e.GameItems;
                HasLoadedInventory = true;
            });
    }

    protected void BuyItem(int itemID, T data, System.Action<BuyGameItemResponse<T, TGameItem>> onPurchase)
    {
        AppBootstrap.SendGameRequest(itemID, data, onPurchase);
    }

    /// <summary>
    /// Only logs a warning and delegates to the base, so no xp is sent.
    /// </summary>
    protected override void Finish(bool success, float score)
    {
        Debug.LogWarning("Should avoid calling Finish() in progressive activity.");
        base.Finish(success, score);
    }
    #endregion
    #region	Finder

    #endregion
    #region	Helpers

    protected void Finish(bool success, int xp, float score)
    { // Finish ()
        Active = false;
        Startable.ActiveActivity = null;
        WorldManager.GetPlayerAvatar().ClearLock();
        EndCallBack(success);

        // In player-search mode it returns early, so no analytics, server report, mios reward or
        // score window happen.
        if (WorldManager.allowPlayerSearch) 
            return;

        Analytics.TrackEvent(Name, "Finish", score);
        
        AppBootstrap.SendGameRequest(AchievementID, score, xp, activityRank => {
            // Clamping caps the reward, e.g. base 10, bonus 50: score 1.4 gives 60, score 0.37
            // gives 10 + floor(18.5) = 28, and score 0 or less gives 0 with no cache invalidation.
            score = Mathf.Clamp01(score);
            int earnedMios = 0;
            if (score > 0f)
            {
                TextureCache.Invalidate(AchievementID);
                earnedMios = MiosRewardBase + Mathf.FloorToInt(MiosRewardBonus * score);
                UIBaseInternal.ShowEarnMios(earnedMios);
            } // if

            // get the updated rankings
            AppBootstrap.SendGameRequest(AchievementID, activity => {
                // Uses the ranking from the first callback; the second callback's argument is not
                // read.
                OpenScoreWindow(success, earnedMios, activityRank);
            });
        });
    } // Finish ()

    /// <summary>
    /// Called when the player has finished the activity. This method shows the score window, but can easily be overridden if you wish to do something custom.
    /// </summary>
    protected virtual void OpenScoreWindow(bool success, int earnedMios, ActivityRank ranking)
{ // win
    ActivityRewardHolder.ShowRewards(PreviewImage460X150, success ? VictoryText : FailText, Rewards, earnedMios, ranking, OnClickStart);
    } // win

    #endregion
} // class
