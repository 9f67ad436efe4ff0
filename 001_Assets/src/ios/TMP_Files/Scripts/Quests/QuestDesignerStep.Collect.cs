using UnityEngine;

public partial class QuestDesignerStep
{
    // The quest item collected at this step (an NPC or object); HideCollectible hides it once the step is done.
    public GameObject CollectQuestItem;
    public bool HideCollectible;
}
