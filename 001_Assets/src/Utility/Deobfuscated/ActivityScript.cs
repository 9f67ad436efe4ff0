/*
 * Base for activities that run their own lifecycle. Initialise makes the first child collider
 * clickable and requests the activity's info. The response fills in the name, costs, rewards and
 * GameSettings. A click opens a start window, and OnClickStart locks the avatar before starting
 * locally or asking the server. Finish and Abort release the lock, clear Startable.ActiveActivity
 * and report the score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract partial class ActivityScript : Startable
{
    /// <summary>
    /// Shared by all activities: the AchievementID of the most recent successful Finish.
    /// </summary>
    public static int LastSucceededActivity;
    public string Name;
    public int AchievementID;
    public Texture2D PreviewImage460X150;
    public string Description;
    public string VictoryText;
    public string FailText;
    public int MiosCost;
    public int MiosRewardBase;
    public int MiosRewardBonus;
    public int CurrentXP;
    public int CurrentLevel;
    public int NextXP;
    /// <summary>
    /// Becomes true only once an info response has been applied.
    /// </summary>
    protected bool HasLoadedSettings;
    public int IsRanking;
    public ActivityReward[] Rewards;
    /// <summary>
    /// Set only by StartableStart; neither Abort nor Finish clears it.
    /// </summary>
    protected bool StartedViaQuest;

    protected abstract void ActivityStart();

    protected abstract void ActivityAbort();

    /// <summary>
    /// Rebuilt from scratch on each info response.
    /// </summary>
    public Dictionary<string, string> GameSettings = new Dictionary<string, string>();

    protected virtual void Initialise()
    {
        // Returns only the first collider found on this object or its children. Without one, the
        // activity cannot be clicked, but its info is still requested.
        Collider collider = base.GetComponentInChildren<Collider>();
        if (collider != null)
        {
            ClickableBaseInternal clickable = collider.gameObject.AddComponent<ClickableBaseInternal>();
            clickable.OnClick = new Action(this.OnClick);
        }

        UpdateActivityInfo();
    }

    protected void UpdateActivityInfo()
    {
        App.AppBootstrap.RequestActivityInfo(AchievementID, new Action<ActivityInfo>(this.HandleActivityInfoResponse));
    }

    protected void HandleActivityInfoResponse(ActivityInfo info)
    {
        // Name is always overwritten. Description is kept when the server sends an empty one.
        Name = info.Name;
        if (!string.IsNullOrEmpty(info.Description))
        {
            Description = info.Description;
        }

        MiosCost = info.Cost;
        MiosRewardBase = info.RewardBase;
        MiosRewardBonus = info.RewardBonus;
        IsRanking = info.IsRanking;
        CurrentXP = info.CurrentXP;
        CurrentLevel = info.Level;
        NextXP = info.NextLevelXP;
        // Clearing first drops keys missing from the new response. If a parameter is repeated, the
        // later value wins.
        GameSettings.Clear();
        foreach (ActivityInfoSetting setting in info.Settings)
        {
            GameSettings[setting.Parameter] = setting.Value;
        }

        HasLoadedSettings = true;
        // Runs after HasLoadedSettings is set, so overrides can read GameSettings.
        OnActivityInfoLoad();
    }

    protected override void StartableAbort()
    {
        ActivityAbort();
    }

    /// <summary>
    /// A quest start skips the start window, the avatar lock and the server start request, and it
    /// does not set Startable.ActiveActivity.
    /// </summary>
    protected override void StartableStart()
    {
        StartedViaQuest = true;
        Debug.Log("Starting Activity via Startable: " + base.name);
        Active = true;
        ActivityStart();
    }

    protected virtual void OnActivityInfoLoad()
    {
    }

    protected virtual void OnClick()
    {
        if (Startable.ActiveActivity == this)
        {
            return;
        }

        if (Startable.ActiveActivity != null)
        {
            // Switch Activity aborts the running activity and then opens this activity's start
            // window. Stay does nothing.
            App.CallbackHelpers.OpenDialog("You need to abort your current activity to start a new one", "Switch Activity", () =>
            {
                Startable.ActiveActivity.Abort();
                StartActivity();
            }, "Stay", null);
            return;
        }

        if (!Active)
        {
            StartActivity();
        }
    }

    public bool Active { get; protected set; }

    protected virtual void StartActivity()
    {
        App.ActivityRewardViews.OpenStartWindow(PreviewImage460X150, Description, MiosCost, Rewards, 0, 0, MiosRewardBase, MiosRewardBonus, new Action(this.OnClickStart), new Action(this.OnClickCancel));
    }

    protected virtual void OnClickStart()
    {
        if (Active)
        {
            App.HintManager.DisplayNotice("Activity Error", "The activity has already been started", Constants.NoticeType.Error);
            return;
        }

        // When the avatar cannot be locked to this activity, the start is dropped silently. Once a
        // lock succeeds, it is held until Finish, Abort or a refused server start.
        if (!App.WorldManager.GetPlayerAvatar().Lock(base.transform))
        {
            return;
        }

        App.Analytics.RecordActivityEvent(Name, "Start", null, null);
        // In this mode the activity starts at once with no server call. Abort and Finish also skip
        // analytics and score submission in this mode.
        if (App.WorldManager.allowPlayerSearch)
        {
            Startable.ActiveActivity = this;
            Active = true;
            ActivityStart();
            return;
        }

        App.AppBootstrap.StartActivity(AchievementID, new Action<GenericResponse>(this.HandleStartResponse));
    }

    protected virtual void OnClickCancel()
    {
    }

    public override void Abort()
    {
        Debug.Log("Aborting Activity " + base.name);
        // State is cleared before ActivityAbort runs, so the override sees the activity as
        // inactive. A score of -1 is submitted, and its result is ignored.
        App.WorldManager.GetPlayerAvatar().ClearLock();
        Active = false;
        Startable.ActiveActivity = null;
        ActivityAbort();
        EndCallBack(false);
        if (App.WorldManager.allowPlayerSearch)
        {
            return;
        }

        App.Analytics.RecordActivityEvent(Name, "Abort", null, null);
        App.AppBootstrap.SubmitActivityScore(AchievementID, -1f, (ActivityRank rank) => { });
    }

    protected virtual void Finish(bool success, float score)
    {
        // Carries the outcome to the asynchronous rank response so HandleRank can show it.
        ScoreResultState state = new ScoreResultState();
        state.Score = score;
        state.Owner = this;
        state.Succeeded = success;
        Debug.Log("Finished activity " + base.name + " V:" + state.Succeeded + " S:" + state.Score);
        App.WorldManager.GetPlayerAvatar().ClearLock();
        Active = false;
        Startable.ActiveActivity = null;
        EndCallBack(state.Succeeded);
        if (state.Succeeded)
        {
            App.CounterStore.AddToCounter("Activities Finished", 1);
            LastSucceededActivity = AchievementID;
        }

        if (App.WorldManager.allowPlayerSearch)
        {
            return;
        }

        App.Analytics.RecordActivityEvent(Name, "Finish", state.Score, null);
        App.AppBootstrap.SubmitActivityScore(AchievementID, state.Score, new Action<ActivityRank>(state.HandleRank));
    }

    private void HandleStartResponse(GenericResponse response)
    {
        // A code of 0 means the server refused the start: the lock is released and the server's
        // message is shown.
        if (response.Code == 0)
        {
            App.WorldManager.GetPlayerAvatar().ClearLock();
            App.CallbackHelpers.OpenDialog(response.Message, "OK", null, null, null);
            return;
        }

        if (MiosCost > 0)
        {
            // The spend notice is shown only once the server has accepted the start.
            UIBaseInternal.ShowSpendMios(MiosCost, Name);
        }

        Startable.ActiveActivity = this;
        Active = true;
        ActivityStart();
    }

    private sealed partial class ScoreResultState
    {
        public float Score;
        public ActivityScript Owner;
        public bool Succeeded;
    }

    private sealed partial class ScoreResultState
    {
        // The score is in: show the result with the Mios earned and the rankings.
        public void HandleRank(ActivityRank rank)
        {
            // For example, base 10, bonus 20 and score 0.75 give 10 + floor(15) = 25. A score
            // above 1 clamps to the full bonus. A failure or a score of 0 or less earns 0 and
            // shows no earn notice.
            int earnedMios = 0;
            if (Succeeded && Score > 0f)
            {
                earnedMios = Owner.MiosRewardBase + Mathf.FloorToInt(Owner.MiosRewardBonus * Mathf.Clamp01(Score));
                UIBaseInternal.ShowEarnMios(earnedMios);
            }
            App.ActivityRewardHolder.ShowRewards(Owner.PreviewImage460X150, Succeeded ? Owner.VictoryText : Owner.FailText, Owner.Rewards, earnedMios, rank, Owner.OnClickStart);
        }
    }
}
