using System.Collections.Generic;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class QuestNPCBaseInternal : MonoBehaviour
{
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; used to override the event against the prefab
    public System.Action ActivityStart;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; used to override the event against the prefab
    public System.Action ActivitySucceed;
    public float ClickableRange = 20;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local  ;; used to modify the bang size against the prefab
    public float QuestBangSize = 1.0f;
    public bool HideDialogue = false;
    public bool HideQuestBang = false;
    private Dictionary<QuestDesignerBaseInternal, int> _questDicts;
    private GameObject _questSign;
    private GameObject _questSignQuestion;
    private ClickableBaseInternal _clickable;

    private Vector3 _avatarResetPosition;
    private Quaternion _avatarResetRotation;

    //used to check if the npc is currently active in the region
    public bool IsActive => _questDicts != null && _questDicts.Count > 0;

    public void Init(QuestDesignerBaseInternal quest, int index)
    {
        if (quest != null)
        {
            if (quest.Steps.Length != 0 && quest.CurrentStep == index && index < quest.Steps.Length)
            {
                if (_questDicts == null)
                {
                    _questDicts = new Dictionary<QuestDesignerBaseInternal, int>();
                }

                _questDicts[quest] = index;
                ActiveNpc(quest, index);
            }
        }
    }

    // the target npc is active in current environment
    private void ActiveNpc(QuestDesignerBaseInternal quest, int index)
    {
        if (quest.Steps[index] == null)
        {
            Debug.LogWarning("QuestNPC failed to active for quest " + quest.name + " at step " + index);
            return;
        }
        SetUpClickable();
    }

    // the target npc is deactive in current environment
    public void DeActiveNpc(QuestDesignerBaseInternal quest, int nextStepIndex = -1)
    {
        if (_questDicts.ContainsKey(quest))
        {
            _questDicts.Remove(quest);
        }
        if (_clickable != null)
        {
            _clickable.Highlight(false);
        }
        SetUpClickable();

        if (quest.IsStatus(QuestDesignerBaseInternal.QuestStatus.Activated))
        {
            quest.StartQuest();
        }
        else
        {
            quest.NextStep(nextStepIndex);
        }
    }

    // on left mouse click event on the target object, if the object is clickable
    private void OnClick(QuestDesignerBaseInternal quest, int index)
    {
        if (quest.CurrentStep != index)
        {
            Debug.LogWarning("QuestNPC - ActivateQuestStep the npc is activated when it is not at the current step. CurrentStep = " + quest.CurrentStep + " index=" + index);
        }
        if (HideDialogue)
        {
            ActivateQuestStep(quest);
        }
        else
        {
            UIManager.QuestUI.ShowQuestDialog(this, quest);
        }
    }

    // check if the npc can be clicked
    protected bool CanBeClicked()
    {
        var tooFar = ClickableRange >= 0 && Vector3Utils.SqrDistance(transform.position, CameraManager.MainCamera.transform.position) > ClickableRange * ClickableRange;
        return IsActive && !tooFar;
    }

    // start an activity
    public void ActivateQuestStep(QuestDesignerBaseInternal quest)
    {
        var step = quest.Steps[quest.CurrentStep];
        if (step.Type == QuestDesignerStep.StepType.Activity)
        {
            if (step.Activity != null && step.Autoplay == false)
            {
                _avatarResetPosition = WorldManager.GetMyAvatar().transform.parent.position;
                _avatarResetRotation = WorldManager.GetMyAvatar().transform.parent.rotation;
                step.Activity.StartRunning(delegate(bool success)
                {
                    if (success)
                    {
                        //hide the NPC if the steps to collect an quest item is marked as hide
                        if (step.CollectQuestItem != null && step.HideCollectible)
                        {
                            gameObject.SetActive(false);
                        }

                        if (ActivitySucceed != null)
                        {
                            ActivitySucceed();
                        }

                        if (_avatarResetPosition != WorldManager.GetMyAvatar().transform.parent.position ||
                            _avatarResetRotation != WorldManager.GetMyAvatar().transform.parent.rotation)
                        {
                            WorldManager.GetMyAvatar().TeleportTo(_avatarResetPosition, _avatarResetRotation);
                        }

                        DeActiveNpc(quest);
                    }
                    else
                    {
                        if (ActivityStart != null)
                        {
                            ActivityStart();
                        }
                    }
                });
            }
            // if empty, skip the select step
            else
            {
                DeActiveNpc(quest);
            }
        }
        else if (step.Type == QuestDesignerStep.StepType.Collection)  //rewards
        {
            gameObject.SetActive(false);
            DeActiveNpc(quest);
        }
        else
        {
            DeActiveNpc(quest);
        }
    }

    // set up clickable
    private void SetUpClickable()
    {
        if (_clickable == null)
        {
            _clickable = gameObject.GetComponent<ClickableBaseInternal>();
            if (_clickable == null)
            {
                _clickable = gameObject.AddComponent<ClickableBaseInternal>();
            }
        }

        _clickable.ClearActionList();
        // delegate/wire up the clickable
        _clickable.OnClick = null;
        QuestDesignerBaseInternal pickedUpQuest = null;
        if (_questDicts.Count > 0)
        {
            _clickable.Tooltip = Translation.Get("QuestClickGeneralTip");
            _clickable.CanBeClickedNow = CanBeClicked;
            _clickable.enabled = true;
            // if there is only one quest or each of the quests can emit multiple dialogues
            foreach (var item in _questDicts)
            {
                pickedUpQuest = item.Key;
                if (_questDicts.Count == 1)
                {
                    _clickable.OnClick = delegate { OnClick(item.Key, item.Value); };
                }
                else //if there is more than one quest connected to the QuestNPC
                {
                    _clickable.AddAction(delegate { OnClick(item.Key, item.Value); }, item.Key.name, "");
                }
            }
        }
        else
        {
            _clickable.Tooltip = "";
            _clickable.CanBeClickedNow = null;
            _clickable.enabled = false;
        }


        // show or hide npc quest bang
        if (_questSign != null)
        {
            _questSign.gameObject.SetActive(false);
        }
        if (_questSignQuestion != null)
        {
            _questSignQuestion.gameObject.SetActive(false);
        }
        if (!HideQuestBang)
        {
            if (pickedUpQuest != null)
            {
                gameObject.SetActive(true);
                var height = 1.5f;
                var capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
                if (capsuleCollider != null)
                {
                    height = capsuleCollider.height + 0.5f;
                }
                else
                {
                    var boxCollider = gameObject.GetComponent<BoxCollider>();
                    if (boxCollider != null)
                    {
                        height = boxCollider.size.y + 0.5f;
                    }
                }
                var skipQuestBangPosition = new Vector3(transform.position.x, transform.position.y + height,
                    transform.position.z);
                if (pickedUpQuest.CurrentStep == 0 && pickedUpQuest.IsStatus(QuestDesignerBaseInternal.QuestStatus.Activated))
                {
                    if (_questSign != null)
                    {
                        _questSign.gameObject.SetActive(true);
                    }
                    else
                    {
                        _questSign = ObjectSpawner.FillArray((GameObject)Resources.Load("Prefabs/QuestBang", typeof(GameObject)), skipQuestBangPosition, Quaternion.identity);
                        _questSign.transform.parent = (transform);
                        _questSign.transform.localScale *= QuestBangSize;
                        _questSign.transform.name = "QuestSymbol";
                    }
                }
                else
                {
                    if (_questSignQuestion != null)
                    {
                        _questSignQuestion.gameObject.SetActive(true);
                    }
                    else
                    {
                        _questSignQuestion = ObjectSpawner.FillArray((GameObject)Resources.Load("Prefabs/QuestQuestion", typeof(GameObject)), skipQuestBangPosition, Quaternion.identity);
                        _questSignQuestion.transform.parent = (transform);
                        _questSignQuestion.transform.localScale *= QuestBangSize;
                        _questSignQuestion.transform.name = "QuestSymbol";
                    }
                }
            }
        }
    }

}
