/*
 * Turns on auto-start for the quest on the same object, then disables itself, but only if the
 * quest is not already accepted, succeeded, given up or completed. With a positive InternalGameID
 * it first loads the activity's settings and, if they hold no AutoStartQuest entry, stores one as
 * "true" before checking. Otherwise Start checks at once.
 */
using ValviVik;
using System.Linq;
using UnityEngine;
using App;

[AddComponentMenu("")]
public class QuestAutostartBaseInternal : MonoBehaviour
{
    [HideInInspector]
    public int InternalGameID = 0;

    public void Start()
    {
        if(InternalGameID > 0)
        {
            // Control continues in OnLoad once the activity info arrives.
            AppBootstrap.GetActivityInfos(InternalGameID, OnLoad);
        }
        else
        {
            var qd = GetComponent<QuestDesignerBaseInternal>();
            if(qd.IsStatus(QuestDesignerBaseInternal.QuestStatus.Accepted) == false &&
               qd.IsStatus(QuestDesignerBaseInternal.QuestStatus.Succeeded) == false &&
               qd.IsStatus(QuestDesignerBaseInternal.QuestStatus.GiveUp) == false &&
               qd.IsStatus(QuestDesignerBaseInternal.QuestStatus.Completed) == false)
            {
                qd.SetAutoStart(true);
                this.enabled = false;
            }
            
        }

    }

    private void OnLoad(ActivityInfo activityInfo)
    {
        ActivityInfoSetting autoStartQuest = activityInfo.Settings.FirstOrDefault(a => a.Parameter == "AutoStartQuest");

        // TryAutoStart never reads its response, so the path where the setting already exists
        // passes null.
        if (autoStartQuest == null)
            AppBootstrap.SetActivityInfoSetting(InternalGameID, "AutoStartQuest", "true", TryAutoStart);
        else
            TryAutoStart(null);
    }

    void TryAutoStart(GenericResponse response)
    {
        var qd = GetComponent<QuestDesignerBaseInternal>();
        if (qd.IsStatus(QuestDesignerBaseInternal.QuestStatus.Accepted) == false &&
           qd.IsStatus(QuestDesignerBaseInternal.QuestStatus.Succeeded) == false &&
           qd.IsStatus(QuestDesignerBaseInternal.QuestStatus.GiveUp) == false &&
           qd.IsStatus(QuestDesignerBaseInternal.QuestStatus.Completed) == false)
        {

            qd.SetAutoStart(true);
            this.enabled = false;
        }
    }
}
