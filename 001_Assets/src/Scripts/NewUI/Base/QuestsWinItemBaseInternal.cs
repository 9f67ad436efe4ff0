/*
 * One row in the quest list. Init copies the live step and status from QuestManager into the given
 * Quest and fills the texts. It sizes the row from the description length, tints the progress
 * images and returns the row height scaled by the canvas, so the caller can stack rows with
 * MoveItem. The detail and teleport buttons act on the stored quest, and the reset button abandons
 * it and runs Init again to redraw the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("")]
public class QuestsWinItemBaseInternal : MonoBehaviour
{
    #region public
    public Text                             TitleTxt;
    public Text                             ProgressTxt;
    public Text                             DescriptionTxt;
    public RectTransform                    ItemRect;
    public Image                            ItemBackgroundImg;
    public Button                           ResetBtn;
    public List<Image>                      ProgressImages;
    #endregion

    private float                           _height;
    private Quest                           _quest = null;

    /// <summary>
    /// Returns 0 for a null quest, and then the row is left as it was.
    /// </summary>
    public float Init(Quest quest, int charactersPerLine = 50, int lineHeight = 20)
    {
        _height = 0;
        if (quest != null)
        {
            // The passed Quest object is overwritten with the manager's current step and status,
            // so the row shows live progress.
            if (QuestManager.Quests.ContainsKey(quest.QuestID))
            {
                quest.CurrentStepID = QuestManager.Quests[quest.QuestID].CurrentStep;
                quest.Status = QuestManager.Quests[quest.QuestID].Status;
            }
            _quest = quest;
            _height = ItemRect.rect.height;
            TitleTxt.text = (string.IsNullOrEmpty(quest.BackgroundName) ? "" : quest.BackgroundName + " - ") + quest.Name;
            DescriptionTxt.text = _quest.Description;
            // Height is the line count, rounded up, times lineHeight plus 68. For example, 120
            // characters at 50 per line gives 3 lines, so 3*20+68 = 128; Init later adds 5, giving
            // 133 before scaling.
            _height = (_quest.Description.Length%charactersPerLine>0? _quest.Description.Length / charactersPerLine + 1: _quest.Description.Length / charactersPerLine) * lineHeight + 68;
            ItemRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _height);


            string totalSteps = "";
            Color noProgressColor = new Color(1, 1, 1, 0.3f);
            // Progress is drawn only once a step is reached and steps exist; otherwise every image
            // stays dim.
            if (_quest.CurrentStepID > 0 && _quest.StepArray != null)
            {
                totalSteps = " (" + _quest.CurrentStepID + "/" + _quest.StepArray.Length + ") ";
                // On premium grid platforms the "(current/total)" count is left out of the
                // progress label.
                if (App.PlatformChecks.IsPremiumGrid())
                {
                    totalSteps = "";
                }
                // Images fill in proportion to the steps done. For example, step 2 of 3 with 5
                // images gives 10/3 = 3 full images and remainder 1, so image 3 gets alpha
                // 1/3*0.7+0.3 ≈ 0.53.
                int compeleteNum = _quest.CurrentStepID * ProgressImages.Count / _quest.StepArray.Length;
                int progressRemainder = _quest.CurrentStepID * ProgressImages.Count % _quest.StepArray.Length;

                for (int i = 0; i < ProgressImages.Count; ++i)
                {
                    ProgressImages[i].color = i < compeleteNum ? Color.white : noProgressColor;
                }
                if (progressRemainder > 0)
                {
                    // This check keeps the index in range when the current step reaches or passes
                    // the step count.
                    if (compeleteNum < ProgressImages.Count)
                    {
                        ProgressImages[compeleteNum].color = new Color(1, 1, 1, progressRemainder * 1.0f / _quest.StepArray.Length * 0.7f + 0.3f);
                    }
                }
                ProgressTxt.color = TitleTxt.color = Constants.QuestCompletedColor;
                ItemBackgroundImg.color = new Color32(36, 101, 143, 255);
            }
            else
            {
                ProgressTxt.color = TitleTxt.color = Color.white;
                ItemBackgroundImg.color = new Color32(40, 120, 165, 150);
                for (int i = 0; i < ProgressImages.Count; ++i)
                {
                    ProgressImages[i].color = noProgressColor;
                }
            }
            ProgressTxt.text = ValviVik.Teldevik.Utility.Translation.Get("QuestProgress") + totalSteps + ":";
            gameObject.SetActive(true);
            _height += 5;
            // Reset is offered only when the status lies strictly between NotStarted and
            // HasCompleted.
            ResetBtn.gameObject.SetActive(_quest.Status > (int)Constants.QuestStatus.NotStarted && _quest.Status < (int)Constants.QuestStatus.HasCompleted);
        }
        return _height * UIManager.CanvasScaleFactor;
    }

    public void Dispose()
    {
        DestroyObject(gameObject);
    }

    /// <summary>
    /// Shifts the row down by height in world-space y, for stacking it below earlier rows.
    /// </summary>
    public void MoveItem(float height)
    {
        ItemRect.position = new Vector3(ItemRect.position.x, ItemRect.position.y - height, ItemRect.position.z) ;
    }

    public void DetailBtnOnClick()
    {
        UIManager.QuestsWin.DisplayQuestDetail(_quest);
    }

    public void TeleportBtnOnClick()
    {
        // Teleports to the current step's background when it has one above 0, and otherwise to the
        // quest's own background.
        int bgId = (_quest.CurrentStepInfo != null && _quest.CurrentStepInfo.BackgroundID > 0) ? _quest.CurrentStepInfo.BackgroundID : _quest.BackgroundID;
        App.HintManager.ShowTipText(ValviVik.Teldevik.Utility.Translation.Get("GeneralTeleport"), ValviVik.Teldevik.Utility.Translation.Get("GeneralTeleportDesc", ValviVik.Teldevik.Utility.Translation.Get("GeneralQuest") + " - " + _quest.Name), Constants.NoticeType.Info);
        App.WorldManager.SetCurrentBackgroundById(bgId, 0, false);
    }

    public void ResetBtnOnClick()
    {
        App.HintManager.HideToolTip();
        QuestManager.AbandonQuest(_quest.QuestID);
        // When the manager no longer holds the quest, the local copy is reset to step 0 and
        // Unlocked. Init's sync would skip it, so without this the row would keep showing the old
        // progress.
        if(!QuestManager.Quests.ContainsKey(_quest.QuestID))
        {
            _quest.CurrentStepID = 0;
            _quest.Status = (int)Constants.QuestStatus.Unlocked;
        }
        float height = Init(_quest);
    }
}
