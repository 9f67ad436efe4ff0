/*
 * Quest dialog handlers: a tween callback shows a rounded reward count, and choosing a branch
 * closes the dialog and hands the quest and next step to the NPC.
 */
using UnityEngine;

  public partial class QuestUIBaseInternal
  {
    // LeanTween.value callback: counts the reward up.
    private void DoValue(float value)
    {
      Description.text = Mathf.RoundToInt(value) + " Earned!";
    }

    private void BranchButtonOnClick(QuestBranchOption option)
    {
      HideQuestDialog();
      _npc.DeActiveNpc(_quest, option.NextStepIndex);
    }
  }
