/*
 * Drives two quest panels: a completion notice and a step dialog placed beside an NPC.
 * ShowQuestCompletedWin fills in the title, shows either an earned name or a tweened reward value,
 * sizes the window by whether a reward icon is given, and schedules the window to hide after eight
 * seconds. ShowQuestDialog fills in the current step's text and, for branch steps, reuses or
 * clones option buttons. OnGUI then keeps the dialog next to the NPC while it is open and hides it
 * when the camera is out of range. StartBtnOnClick uses the NPC and quest stored by
 * ShowQuestDialog, so that method must run first.
 */
using System;
using System.Collections.Generic;
using ValviVik.Teldevik;
using ValviVik.Teldevik.Utility;
using UnityEngine;

using UnityEngine.UI;


  [AddComponentMenu("")]
  public partial class QuestUIBaseInternal : MonoBehaviour
  {

    /// <summary>
    /// Definition of our class object GameObject
    /// </summary>
    public GameObject QuestCompletedWinObj;
    public RectTransform QuestCompletedWinRect;
    public RectTransform BackgroundRect;
    public Text QuestName;
    public Text Description;
    public RawImage GameItemIconImg;

    public GameObject QuestDialogWinObj;
    public Text StepName;
    public Text StepDescription;
    public SWButtonBaseInternal StartBtn;
    public Text StartBtnTxt;

    public SWButtonBaseInternal BranchBtnOriginal;
    /// <summary>
    /// These are pooled clones of BranchBtnOriginal; the pool only grows, and unused entries are
    /// hidden.
    /// </summary>
    private List<SWButtonBaseInternal> _optionItemList; 
    
    private QuestNPCBaseInternal _npc;
    private QuestDesignerBaseInternal _quest;

    /// <summary>
    /// Set by ShowQuestDialog and cleared by HideQuestDialog; OnGUI positions the dialog only while
    /// it is true.
    /// </summary>
    private bool _uiQuestOpen = false;

    public void ShowQuestCompletedWin(QuestDesignerBaseInternal quest, int value, int type, string earnedName = "", string rewardIcon = "")
    {
        // Moving the panel to the last sibling draws it above the other UI under the same parent.
        transform.SetAsLastSibling();
        _quest = quest;
        QuestName.text = quest.QuestTitle;

        gameObject.SetActive(true);
        QuestCompletedWinObj.SetActive(true);

        LeanTween.init();
        // Type 8 shows the earned name instead of a counter, and value is then ignored; other
        // types pass DoValue through a one-second tween from 0 to value.
        if (type == 8)
        {
          Description.text = earnedName + " Earned!";
        }
        else
        {
          LeanTween.value(gameObject, DoValue, 0f, value, 1f);
        }

        if (!string.IsNullOrEmpty(rewardIcon))
        {
          string url = App.AppBootstrap.GetFullURL(rewardIcon);
          GameItemIconImg.texture = App.AssetLoader.GetTexture(url, false, false);
          GameItemIconImg.gameObject.SetActive(true);
          // With an icon the window is 300 units tall; without one it is 200.
          QuestCompletedWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300f);
        }
        else
        {
          GameItemIconImg.gameObject.SetActive(false);
          QuestCompletedWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200f);
        }
        
        // Each call schedules its own hide, and none of them are cancelled here.
        LeanTween.delayedCall(8F, HideQuestCompletedWin);
    }

    public void HideQuestCompletedWin()
    {
      QuestCompletedWinObj.SetActive(false);
    }

    public void ShowQuestDialog(QuestNPCBaseInternal npc, QuestDesignerBaseInternal quest)
    {
        if (npc != null && quest != null)
        {
            _npc = npc;
            _quest = quest;
            QuestDesignerStep step = quest.Steps[quest.CurrentStep];
            // The %PLAYER% placeholder in the step text is replaced with the session's user name.
            StepName.text = step.Name.Replace("%PLAYER%", Session.UserName);
            StepDescription.text = step.Description.Replace("%PLAYER%", Session.UserName);

            StartBtnTxt.text = quest.IsStatus(QuestDesignerBaseInternal.QuestStatus.Activated) ? Translation.Get("QuestStart") : Translation.Get("ButtonOK");
            StartBtn.gameObject.SetActive(true);

            if (_optionItemList == null)
            {
              _optionItemList = new List<SWButtonBaseInternal>();
            }

            var count = 0;
            // Only branch steps with at least one option replace the start button with option
            // buttons. count tracks how many pooled buttons are in use.
            if (step.Type == QuestDesignerStep.StepType.BranchNpc && step.BranchOptions != null && step.BranchOptions.Length > 0)
            {
              StartBtn.gameObject.SetActive(false);
              
              for (var i = 0; i < step.BranchOptions.Length; i++)
              {
                if (count < _optionItemList.Count)
                {
                  SetOption(_optionItemList[count], step.BranchOptions[i]);
                }
                else
                {
                  AddOption(step.BranchOptions[i]);
                }
                count++;
              }
            }

            // Pooled buttons beyond those used are hidden. For example, if the last step had 3
            // options and this one has 2, the third is hidden; a non-branch step hides them all.
            while (count < _optionItemList.Count)
            {
              _optionItemList[count].gameObject.SetActive(false);
              count++;
            }

            // QuestDialogWinObj itself is not activated here; OnGUI shows it once the camera is
            // within range.
            gameObject.SetActive(true);
            _uiQuestOpen = true;
        }
    }

    public void HideQuestDialog()
    {
      QuestDialogWinObj.SetActive(false);
      _uiQuestOpen = false;
    }

    public void StartBtnOnClick()
    {
      HideQuestDialog();
      _npc.ActivateQuestStep(_quest);
    }

    public void CancelBtnOnClick()
    {
      HideQuestDialog();
    }

    private void AddOption(QuestBranchOption option)
    {
      // The clone is parented with worldPositionStays set to false so it follows the parent's
      // layout, then placed at the original's position.
      GameObject optionBtn = Instantiate(BranchBtnOriginal.gameObject);
      optionBtn.transform.SetParent(BranchBtnOriginal.transform.parent, false);
      optionBtn.transform.position = BranchBtnOriginal.transform.position;
      optionBtn.SetActive(true);
      
      SWButtonBaseInternal button = optionBtn.GetComponent<SWButtonBaseInternal>();
      if (button != null)
      {
        SetOption(button, option);
        _optionItemList.Add(button);
      }
    }

    private void SetOption(SWButtonBaseInternal button, QuestBranchOption option)
    {
      if (button != null)
      {
        if (option != null)
        {
          if (button.ButtonText == null)
          {
            button.ButtonText = button.gameObject.GetComponentInChildren<Text>();
          }

          if (button.ButtonText != null) 
          {
            button.ButtonText.text = option.OptionName;
          }

          // Old listeners are removed first so a reused button does not also fire for the option
          // it showed before.
          button.onClick.RemoveAllListeners();
          button.onClick.AddListener(() => { BranchButtonOnClick(option); });
          button.gameObject.SetActive(true);
        }
      }
    }

    public void OnGUI()
    {
      if (_uiQuestOpen)
      {
        if (_quest != null)
        {
          if (_npc != null)
          {
            QuestDesignerStep step = _quest.Steps[_quest.CurrentStep];
            // Squared distances are compared, so ClickableRange is squared to match. Outside the
            // range the dialog is hidden but stays logically open.
            if (_npc.transform.position.SqrDistance(CameraManager.MainCamera.transform.position) > _npc.ClickableRange * _npc.ClickableRange)
            {
              QuestDialogWinObj.SetActive(false);
              return;

            }
          
            QuestDialogWinObj.SetActive(true);
            // The anchor is half a unit above the NPC and half a unit to the camera's right,
            // converted to screen pixels.
            Vector3 iconPosition = CameraManager.MainCamera.WorldToScreenPoint(_npc.transform.position + new Vector3(0, 0.5f , 0) + CameraManager.MainCamera.transform.right * 0.5f);
            // This keeps a 480 by 400 box, scaled by the canvas factor, inside the top and right
            // edges. For example, with a screen height of 1080, a scale of 1 and y at 900, y
            // becomes 680. The bottom and left edges are not clamped.
            if (iconPosition.y + 400 * UIManager.CanvasScaleFactor > Screen.height)
            {
              iconPosition.y = Screen.height - 400 * UIManager.CanvasScaleFactor;
            }
            if (iconPosition.x + 480 * UIManager.CanvasScaleFactor > Screen.width)
            {
              iconPosition.x = Screen.width - 480 * UIManager.CanvasScaleFactor;
            }
            QuestDialogWinObj.transform.position = iconPosition;
          }
        }
      }
      
            
      // When player search is off, a completion window is closed if it has no quest or if its
      // quest belongs to a different background from the current one.
      if (!App.WorldManager.allowPlayerSearch)
      {
        if (QuestCompletedWinObj.activeSelf)
        {
          if (_quest == null || _quest.BackgroundID != App.WorldManager.GetCurrentBackgroundID())
          {
            HideQuestCompletedWin();
          }
        }
      }
    }
  }
