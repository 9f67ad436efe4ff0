using System;
using System.Collections;
using System.Collections.Generic;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

#pragma warning disable 0108 // Disable hides inherited member warning.

[AddComponentMenu("")]
public class QuestDesignerBaseInternal : MonoBehaviour
{
    public enum QuestStatus
    {
        Activated = 1,
        Accepted = 10,
        Succeeded = 20,
        GiveUp = 31,
        Completed = 40,
    }

    public enum QuestType
    {
        DailyQuest = 0,
        MainQuest = 1,
        SideQuest = 2,       
        ActivityQuest = 3,
        TemporaryQuest = 4,
    }

    public int BackgroundID;
    public int QuestID;
    public string QuestTitle;
    [TextArea(4, 4)] public string QuestDescription;
    public int RewardValue;
    public bool SuppressReward;
    public QuestDesignerStep[] Steps;
    public int[] QuestDependencyIDs;
    public static int LastSucceededQuest;
    public QuestType Type = QuestType.DailyQuest;
    
    protected static QuestDesignerBaseInternal UISelectedQuest;
    internal bool HasBeenSet = false;
    internal int CurrentStep = 0;

    internal int Status
    {
        get { return (int) _status; }
        set { _status = (QuestStatus) value; }
    }

    private QuestStatus _status;

    public bool IsStatus(QuestStatus status)
    {
        return _status == status;
    }

    private bool _isAutoStart = false;
    private Vector3 _avatarResetPosition;
    private Quaternion _avatarResetRotation;

    public void SetAutoStart(bool isAutoStart)
    {
        _isAutoStart = isAutoStart;
        if (_isAutoStart && HasBeenSet && _status == QuestStatus.Activated)
        {
            StartQuest();
        }
    }

    public void StartQuest()
    {
        if (Steps == null || Steps.Length < 1)
        {
            return;
        }

        if (App.WorldManager.allowPlayerSearch || Type == QuestType.TemporaryQuest)
        {
            _isAutoStart = false;
            _status = QuestStatus.Accepted;
            CurrentStep = Steps[0].NextStepIndex < 0 ? CurrentStep + 1 : Steps[0].NextStepIndex;
            InitStep();
        }
        else
        {
            App.AppBootstrap.RequestQuestAccept(QuestID, Steps[0].NextStepIndex, response =>
            {
                _isAutoStart = false;
                _status = QuestStatus.Accepted;
                CurrentStep = Steps[0].NextStepIndex < 0 ? CurrentStep + 1 : Steps[0].NextStepIndex;
                InitStep();
            });
        }
    }

    public void QuestComplete()
    {
        CurrentStep = -1;
        _status = QuestStatus.Completed;
        HasBeenSet = false;
        if (App.WorldManager.allowPlayerSearch || Type == QuestType.TemporaryQuest)
        {
            LastSucceededQuest = QuestID;
            if (!SuppressReward)
            {
                QuestManager.ShowQuestCompleted(this, 0);
            }

            Init(1, 0);
        }
        else
        {
            App.AppBootstrap.RequestQuestGetReward(QuestID, reward =>
            {
                LastSucceededQuest = QuestID;
                if (reward.RewardID > 0)
                {
                    if (reward.RewardValue > 0)
                    {
                        if (reward.RewardType == 8)
                        {
                            //this reward is an item
                            QuestManager.ShowQuestCompleted(this, 0, reward.RewardType, reward.RewardDescription,
                                reward.RewardIcon);

                            // Refresh inventory
                            Session.Inventory.Refresh();
                        }
                        else
                        {
                            QuestManager.ShowQuestCompleted(this, reward.RewardValue, reward.RewardType);

                            //Refresh balance                          
                            UIBaseInternal.RefreshBalance();
                        }
                    }
                    else
                    {
                        QuestManager.ShowQuestCompleted(this, 0);

                        // Campaign cooldown hasn't been passed
                        App.HintManager.ShowNotice(Translation.Get("GeneralQuest"),
                            Translation.Get("QuestRewardCooldown", (reward.CoolDownTime/60).ToString()),
                            Constants.NoticeType.Info);
                    }
                }

                QuestManager.RefreshTrackedQuests();
            });
        }
    }

    public void Init(int status, int currentStep)
    {
        if (Steps == null || Steps.Length < 1)
        {
            return;
        }

        if (HasBeenSet && status == 1 && _status == QuestStatus.Accepted)
        {
            Debug.Log("Ignore the duplicated init!");
            return;
        }
        HasBeenSet = true;
        Status = status;
        CurrentStep = currentStep;
        if (_isAutoStart && _status == QuestStatus.Activated)
        {
            StartQuest();
            return;
        }
        
        if (_status == QuestStatus.Activated || _status == QuestStatus.Accepted)
        {
            InitStep();
        }
    }

    private void InitStep()
    {
        if (CurrentStep >= 0)
        {
            if (CurrentStep < Steps.Length)
            {
                QuestDesignerStep.StepType type = Steps[CurrentStep].Type;
                Debug.Log("Advancing to Quest Step: " + CurrentStep + Steps[CurrentStep].Name + " Type: " + type);

                if (CurrentStep > 0)
                {
                    if (type != QuestDesignerStep.StepType.Activity || !Steps[CurrentStep].Autoplay)
                    {
                        UIBaseInternal.ShowHelpTip(Steps[CurrentStep].Name.Replace("%PLAYER%", Session.UserName),
                            App.PlaceholderHolder2.ReplacePlaceholders(Steps[CurrentStep].Hint.Replace("%PLAYER%", Session.UserName)),
                            3f);
                    }

                    if (Steps[CurrentStep].DestinationArea != null && !Steps[CurrentStep].SupressNavLine)
                    {
                        App.HintManager.CreateRoute("Quest - " + Steps[CurrentStep].Name,
                            Steps[CurrentStep].DestinationArea.transform.position, 10f);
                    }
                    else if (Steps[CurrentStep].DestinationNPC != null && !Steps[CurrentStep].SupressNavLine)
                    {
                        App.HintManager.CreateRoute("Quest - " + Steps[CurrentStep].Name,
                            Steps[CurrentStep].DestinationNPC.transform.position, 10f);
                    }
                }

                if (type == QuestDesignerStep.StepType.Activity && Steps[CurrentStep].Autoplay)
                {
                    if (App.WorldManager.GetAvatarController() != null)
                    {
                        _avatarResetPosition = App.WorldManager.GetAvatarController().transform.parent.position;
                        _avatarResetRotation = App.WorldManager.GetAvatarController().transform.parent.rotation;

                        Steps[CurrentStep].Activity.StartRunning(succeed =>
                        {
                            if (succeed)
                            {
                                Debug.Log("Quest step passed");
                                NextStep();
                            }
                            else
                            {
                                Debug.Log("Step failed; disabling autoplay & marking NPC to return and move avatar back to " +
                                          _avatarResetPosition);
                                ResetQuestGameObject();
                                if (!App.WorldManager.GetAvatarController().IsAttached)
                                {
                                    App.WorldManager.GetAvatarController().transform.parent.position = _avatarResetPosition;
                                    App.WorldManager.GetAvatarController().transform.parent.rotation = _avatarResetRotation;
                                }
                                Steps[CurrentStep].Autoplay = false;
                                InitStep(); // Attempt manual process
                            }
                        });
                    }
                    else
                    {
                        HasBeenSet = false; // Allow repeat init when avatar has been initiated.
                        if (GetComponent<QuestAutostartBaseInternal>() != null)
                        {
                            SetAutoStart(true);
                        }
                    }
                }
                else if (type == QuestDesignerStep.StepType.Conversation)
                {
                    Debug.Log("Initialising conversation step...");
                    App.WorldManager.DisableCameraOrbit();
                    App.DialogueManager.StartDialogue(Steps[CurrentStep].Dialogue, () =>
                    {
                        Debug.Log("Finishing current conversation");
                        App.WorldManager.ResetCameraPosition();
                        NextStep();
                    });
                }
                else if (type == QuestDesignerStep.StepType.Counter)
                {
                    GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();

                    for (int i = 0; rootObjects != null && i < rootObjects.Length; i++)
                    {
                        QuestCounterBaseInternal[] questCounters =
                            rootObjects[i].GetComponentsInChildren<QuestCounterBaseInternal>(true);

                        if (questCounters != null)
                        {
                            foreach (QuestCounterBaseInternal questCounter in questCounters)
                            {
                                questCounter.StartCounter(Steps[CurrentStep].Identifier, CounterCallBack);
                            }
                        }
                    }
                }
                else if (type == QuestDesignerStep.StepType.GiveItem)
                {
                    App.AppBootstrap.RequestQuestTurnInItem(QuestID, Steps[CurrentStep].TypeLinkedValue,
                        reward =>
                        {
                            //give reward
                            LastSucceededQuest = QuestID;
                            if (reward.RewardID > 0)
                            {
                                if (reward.RewardValue > 0)
                                {
                                    QuestManager.ShowQuestCompleted(this, 0, reward.RewardType, reward.RewardDescription,
                                        reward.RewardIcon);

                                    // Refresh inventory
                                    Session.Inventory.Refresh();
                                }
                                else
                                {
                                    // Show cool-down message
                                    QuestManager.ShowQuestCompleted(this, 0);
                                    App.HintManager.ShowNotice(Translation.Get("GeneralQuest"),
                                        Translation.Get("QuestRewardCooldown",
                                            (reward.CoolDownTime/60).ToString()),
                                        Constants.NoticeType.Info);
                                }
                            }
                        });
                }
                else if (Steps[CurrentStep].DestinationNPC != null)
                {
                    bool skipInitBtn = type == QuestDesignerStep.StepType.VisitLocation ||
                                       type == QuestDesignerStep.StepType.Quest ||
                                       type == QuestDesignerStep.StepType.Counter;
                    
                    if (!skipInitBtn)
                    {
                        Steps[CurrentStep].DestinationNPC.Init(this, CurrentStep);
                    }
                }
            }
        }

        if (CurrentStep >= Steps.Length)
        {
            QuestComplete();
        }

        UIBaseInternal.RefreshQuests();
    }

    public void NextStep(int nextStepIndex = -1)
    {
        App.HintManager.RemoveCurrentRoute();

        if (nextStepIndex != -1)
        {
            CurrentStep = nextStepIndex;
        }
        else if (Steps[CurrentStep].Type != QuestDesignerStep.StepType.BranchNpc &&
                 Steps[CurrentStep].NextStepIndex != -1)
        {
            CurrentStep = Steps[CurrentStep].NextStepIndex;
        }
        else
        {
            CurrentStep++;
        }

        if (CurrentStep >= Steps.Length)
        {
            Debug.Log("Quest has been completed: " + QuestTitle);
            QuestComplete();
            return;
        }

        Debug.Log("Quest has been progressed: " + QuestTitle);

        if (!App.WorldManager.allowPlayerSearch && Type != QuestType.TemporaryQuest)
        {
            App.AppBootstrap.RequestQuestProgress(QuestID, CurrentStep, "", response => { });
        }

        InitStep();
    }

    public void ResetQuestGameObject()
    {
        QuestGameObjectBaseInternal[] questGameObjects = GetComponentsInChildren<QuestGameObjectBaseInternal>();

        for (int i = 0; questGameObjects != null && i < questGameObjects.Length; i++)
        {
            questGameObjects[i].Reset();
        }
    }

    private void CounterCallBack(string id)
    {
        if (Steps[CurrentStep].Type == QuestDesignerStep.StepType.Counter)
        {
            if (Steps[CurrentStep].Identifier == id)
            {
                Steps[CurrentStep].Counter++;
                if (Steps[CurrentStep].Counter >= Steps[CurrentStep].TypeLinkedValue)
                {
                    QuestCounterBaseInternal[] questCounter = FindObjectsOfType(typeof(QuestCounterBaseInternal)) as QuestCounterBaseInternal[];
                    if (questCounter != null)
                    {
                        foreach (QuestCounterBaseInternal counter in questCounter)
                        {
                            counter.EndCounter(Steps[CurrentStep].Identifier);
                        }
                    }

                    NextStep();
                }
            }
        }
    }

    public void Start()
    {
        if (Type == QuestType.TemporaryQuest)
        {
            SuppressReward = true;
        }

        BackgroundID = App.WorldManager.GetActiveSceneBackgroundID();

        QuestManager.RegisterQuest(this);
        if (App.WorldManager.allowPlayerSearch)
        {
            StartCoroutine(WaitToPreview());
        }
    }

    public void OnDestroy()
    {
        QuestManager.UnregisterQuest(this);
    }

    private IEnumerator WaitToPreview()
    {
        yield return null;
        yield return new WaitForSeconds(0.1f);
        Init(1, 0);
    }

    public void Update()
    {
        if (_status != QuestStatus.Accepted)
        {
            return;
        }

        if (CurrentStep >= 0 && CurrentStep < Steps.Length)
        {
            QuestDesignerStep currentStep = Steps[CurrentStep];
            QuestDesignerStep.StepType type = currentStep.Type;
            switch (type)
            {
                case QuestDesignerStep.StepType.Quest:
                    if (LastSucceededQuest == currentStep.TypeLinkedValue)
                    {
                        NextStep();
                    }
                    break;
                case QuestDesignerStep.StepType.VisitLocation:
                    currentStep.DestinationDistance = currentStep.DestinationDistance < 0.5f
                        ? 10f
                        : currentStep.DestinationDistance;
                    if (Vector3Utils.Distance(App.WorldManager.GetAvatarController().transform.position,
                        currentStep.DestinationArea.position) < currentStep.DestinationDistance)
                    {
                        NextStep();
                    }
                    break;
            }
        }
    }

    public string GetQuestData()
    {
        if (Type == QuestType.TemporaryQuest)
        {
            SuppressReward = true;
        }

        Quest questSave = new Quest();
        questSave.QuestID = QuestID;
        questSave.Name = QuestTitle;
        questSave.Description = QuestDescription;
        questSave.RewardValue = SuppressReward ? -1 : RewardValue;
        questSave.BackgroundID = BackgroundID;
        questSave.Type = (int) Type;
        questSave.DependencyIDs = "";

        for (int i = 0; i < QuestDependencyIDs.Length; i++)
        {
            if (i == 0)
            {
                questSave.DependencyIDs = QuestDependencyIDs[i].ToString();
            }
            else
            {
                questSave.DependencyIDs += "," + QuestDependencyIDs[i];
            }
        }

        questSave.StepArray = new StepInfo[Steps.Length];
        for (int i = 0; i < Steps.Length; i++)
        {
            StepInfo step = new StepInfo();
            step.ID = i;
            step.Name = Steps[i].Name;
            step.Type = (int) Steps[i].Type;
            step.Value = Steps[i].TypeLinkedValue;
            step.Description = Steps[i].Description;
            step.BackgroundID = Steps[i].BackgroundID;
            step.Hint = Steps[i].Hint;
            if (Steps[i].DestinationArea != null)
            {
                step.Position = Steps[i].DestinationArea.position.ToString();
            }
            else if (Steps[i].DestinationNPC != null)
            {
                step.Position = Steps[i].DestinationNPC.transform.position.ToString();
            }
            else
            {
                step.Position = "";
            }

            questSave.StepArray[i] = step;
        }

        string objData = Serialization.XMLSerialize<Quest>(questSave);
        Debug.Log(objData);

        return objData;
    }
}

[Serializable]
public partial class QuestDesignerStep
{
    public enum StepType
    {
        Npc = 0,
        Activity = 1,
        GiveItem = 8,
        Quest = 13,
        VisitLocation = 14,
        Collection = 15,
        Counter = 16,
        Conversation = 17,
        BranchNpc = 18,
    }

    public Rect CanvasPosition;
    public QuestBranchOption[] BranchOptions;
    public string Name;
    public StepType Type;
    public int TypeLinkedValue;
    public string Identifier;
    [TextArea(4, 4)] public string Description;
    public bool UseDialogue;
    [Dialogue] public int DialogueID;
    [TextArea(4, 4)] public string Hint;
    public int BackgroundID;
    public QuestNPCBaseInternal DestinationNPC;
    public bool SupressNavLine;
    public Transform DestinationArea;
    public Transform ResumePosition;
    public Startable Activity;
    public bool Autoplay;
    public int Counter;
    public QuestDialogueData Dialogue;
    public UnityEvent OnBeforeStep;
    public UnityEvent OnStartStep;
    public UnityEvent OnAfterStep;
    public UnityEvent OnStepFailRetry;
    public int NextStepIndex = -1;
    public float DestinationDistance = 10f;
}

[Serializable]
public class QuestBranchOption
{
    public string OptionName;
    public int NextStepIndex;
}

[Serializable]
public class QuestDialogueData
{
    public QuestDialogueAgent[] Agents;
    public QuestDialogueStep[] Steps;
    public Vector2 ScrollPos;
}

[Serializable]
public class QuestDialogueAgent
{
    public string Name;
    public bool IsPlayer;
    public GameObject Object;
}

[Serializable]
public class QuestDialogueStep
{
    public int Agent;
    [TextArea(3, 3)] public string Text;
    public AudioClip Audio;
    public bool LipSync;
    public AnimationClip Clip;
    public bool WaitOnContinue;
    public float WaitTime;
    public Transform CameraAngle;
    public UnityEvent OnBefore;
    public UnityEvent OnAfter;
    public bool FoldoutSettings = true;
}

/// <summary>
/// Avoid proprietary controls when using quest(s) to control GameObjects
/// </summary>
[AddComponentMenu("")]
public class QuestGameObjectBaseInternal : MonoBehaviour
{
    [Comment("Enables or disables all child objects based on quest parameters", 40, false)]
    public int QuestID;
    public int[] StepsEnabled;

    protected bool CurrentlyEnabled = true;
    private List<Vector3> _originalPosition;
    private List<Quaternion> _originalRotation;

    public void Update()
    {
        bool shouldBeActive = false;
        if (QuestManager.Quests.ContainsKey(QuestID))
        {
            int currentStep = QuestManager.Quests[QuestID].CurrentStep;
            if (StepsEnabled != null && StepsEnabled.Length > 0)
            {
                for (int i = 0; i < StepsEnabled.Length; i++)
                {
                    if (StepsEnabled[i] == currentStep)
                    {
                        shouldBeActive = true;
                        break;
                    }
                }
            }
        }

        if (CurrentlyEnabled && shouldBeActive == false)
        {
            CurrentlyEnabled = false;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else if (CurrentlyEnabled == false && shouldBeActive)
        {
            CurrentlyEnabled = true;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    public void Reset()
    {
        bool activate = false;
        if (QuestManager.Quests.ContainsKey(QuestID))
        {
            int currentStep = QuestManager.Quests[QuestID].CurrentStep;
            if (StepsEnabled != null && StepsEnabled.Length > 0)
            {
                for (int i = 0; i < StepsEnabled.Length; i++)
                {
                    if (StepsEnabled[i] == currentStep)
                    {
                        activate = true;
                        break;
                    }
                }
            }
        }

        if (activate && _originalPosition != null && _originalRotation != null)
        {
            if (_originalPosition.Count == transform.childCount)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform childTransform = transform.GetChild(i);
                    childTransform.position = _originalPosition[i];
                    childTransform.rotation = _originalRotation[i];
                    childTransform.gameObject.SetActive(false);
                }
                CurrentlyEnabled = false; // Allow re-init in Update()
            }
        }
    }

    void Awake()
    {
        _originalPosition = new List<Vector3>();
        _originalRotation = new List<Quaternion>();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform childTransform = transform.GetChild(i);
            _originalPosition.Add(childTransform.position);
            _originalRotation.Add(childTransform.rotation);
        }
    }
}

/// <summary>
/// Avoid proprietary controls when using quest(s) to control UI elements
/// </summary>
[AddComponentMenu("")]
public class QuestHideUIBaseInternal : MonoBehaviour
{
    [Comment("Enables or disables UI based on quest parameters", 40, false)]
    public int QuestID;

    public int MinStep;
    public int MaxStep;

    public bool DebugShouldBeActive;
    public bool DebugIsInTargetQuest;

    protected bool CurrentlyEnabled = true;

    public void Update()
    {
        bool shouldBeActive = false;
        if (QuestManager.Quests.ContainsKey(QuestID))
        {
            DebugIsInTargetQuest = true;

            int currentStep = QuestManager.Quests[QuestID].CurrentStep;
            if (currentStep >= MinStep - 1 && currentStep <= MaxStep - 1)
            {
                shouldBeActive = true;
            }
        }
        else
        {
            DebugIsInTargetQuest = false;
        }

        if (CurrentlyEnabled && shouldBeActive == false)
        {
            Debug.Log("Quest re-enabling UI");
            CurrentlyEnabled = false;

            UIManager.Instance.gameObject.SetActive(true);
            UIBaseInternal.Enabled = true;
            UIManager.Instance.gameObject.SetActive(UIBaseInternal.Enabled);
        }
        else if (CurrentlyEnabled == false && shouldBeActive)
        {
            Debug.Log("Quest hiding UI");
            CurrentlyEnabled = true;
            UIManager.Instance.gameObject.SetActive(false);
            UIBaseInternal.Enabled = false;
            UIManager.Instance.gameObject.SetActive(UIBaseInternal.Enabled);
        }

        DebugShouldBeActive = shouldBeActive;
    }
}
