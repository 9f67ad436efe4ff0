/*
 * Keeps a registry of quest designer objects keyed by quest ID and initializes each one from a
 * quest list fetched through App.AppBootstrap. RefreshTrackedQuests requests the full list, and
 * its callback stores it and runs UpdateQuests. UpdateQuests gives each unset registered quest its
 * status and current step, and sends a per-quest request when the list lacks that ID. When
 * App.WorldManager.allowPlayerSearch is false, quests registered after the list arrives are
 * initialized as they register. The stored list and the loading flag are static state shared by
 * all these methods.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValviVik.Teldevik.Utility;

/// <summary>
/// Handles current quests. Forking out quest data from QuestDesigner for better concentration, easy control and correct serialization.
/// </summary>
public static class QuestManager
{
    public static readonly Dictionary<int, QuestDesignerBaseInternal> Quests = new Dictionary<int, QuestDesignerBaseInternal>();
    private static QuestList _questTracker = null;
    public static QuestList QuestTracker { get { return _questTracker; } }
    private static bool _isLoadingQuest = false;
    
    internal static void RegisterQuest(QuestDesignerBaseInternal quest)
    {
        // Indexer assignment replaces any earlier object with the same QuestID instead of
        // throwing.
        Quests[quest.QuestID] = quest;
        if (!App.WorldManager.allowPlayerSearch)
        {
            // For new added scripts after _questTracker has been loaded;
            UpdateQuests(quest);
        }
    }

    internal static void UnregisterQuest(QuestDesignerBaseInternal quest)
    {
        // The identity check stops an older instance's unregistration from removing a newer object
        // registered under the same ID.
        if (Quests.ContainsKey(quest.QuestID) && Quests[quest.QuestID] == quest)
        {
            Quests.Remove(quest.QuestID);
        }
    }

    internal static void RefreshTrackedQuests(bool force = false)
    {
        // A request already in flight blocks a new one unless force is true. With force, both
        // callbacks run and the later one's list is kept.
        if (_isLoadingQuest && !force)
        {
            return;
        }

        _isLoadingQuest = true;
        // With the list cleared, UpdateQuests (also when called from RegisterQuest) returns early
        // until the callback stores the new list.
        _questTracker = null;
        App.AppBootstrap.RequestQuestGetAll(questTracker =>
        {
            _isLoadingQuest = false;
            _questTracker = questTracker;
            UpdateQuests();
        });
    }

    internal static void ClearQuests()
    {
        _questTracker = null;
        if (Quests != null)
        {
            Quests.Clear();
        }
    }

    internal static void AbandonQuest(int questId)
    {
        if (!App.WorldManager.allowPlayerSearch)
        {
            App.AppBootstrap.RequestQuestAbandon(questId, response =>
            {
                if (response.Code != 1)
                {
                    Debug.LogWarning("QuestAbandon failed: " + response.Message);
                }
            });
        }
        // The local reset runs whether or not a server request was sent, and without waiting for
        // its response.
        if (Quests.ContainsKey(questId))
        {
            Quests[questId].HasBeenSet = false;
            Quests[questId].Init(1, 0);
        }
    }

    private static void UpdateQuests(QuestDesignerBaseInternal questDesigner = null)
    {
        if (_questTracker == null)
        {
            return;
        }

        Debug.Log("QuestManager : UpdateQuests Loaded quests = " +
                  (_questTracker.QuestArray == null ? 0 : _questTracker.QuestArray.Length) + " Registered quests = " +
                  Quests.Count);
        foreach (KeyValuePair<int, QuestDesignerBaseInternal> pair in Quests)
        {
            // Quests already initialized are skipped, so repeated calls only touch new or reset
            // entries.
            if (!pair.Value.HasBeenSet)
            {
                // A null argument selects every unset quest. Otherwise only the given object is
                // considered, e.g. RegisterQuest passing quest ID 5 updates just that entry.
                if (questDesigner == null || pair.Value == questDesigner)
                {
                    Quest quest = _questTracker.QuestArray == null
                        ? null
                        : _questTracker.QuestArray.FirstOrDefault(x => x.QuestID == pair.Key);
                    if (quest != null)
                    {
                        pair.Value.Init(quest.Status, quest.CurrentStepID);
                    }
                    else
                    {
                        // This fallback is asynchronous, so its Init can run after the UI refresh
                        // below.
                        App.AppBootstrap.RequestQuestGetQuest(pair.Key, quest2 =>
                        {
                            pair.Value.Init(quest2.Status, quest2.CurrentStepID);
                        });
                    }
                }
            }
        }

        UIBaseInternal.RefreshQuests();
    }

    internal static void ShowQuestCompleted(QuestDesignerBaseInternal quest, int progressionIncrement, int type = 7, string description = "", string iconUrl = "")
    {
        UIManager.QuestUI.ShowQuestCompletedWin(quest, progressionIncrement, type, description, iconUrl);
    }
}
