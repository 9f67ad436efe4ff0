/*
 * Shows a quest window that groups the tracker's quests by type, narrows them by an optional
 * background filter and a search keyword, and opens a detail view for one quest. Show is the
 * common refresh path: it first rebuilds the category buttons, which fixes the selected type, and
 * then rebuilds the quest list, which filters on that type. The selection handlers and the search
 * field update the private selection fields and then call Show or DisplayQuests. Category buttons
 * and quest rows are cloned from template objects and reused on later refreshes; surplus rows are
 * hidden rather than destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

[AddComponentMenu("")]
public class QuestsWinBaseInternal : MonoBehaviour
{
    #region public
    public GameObject                       OriginalCategoryObj;
    public GameObject                       OriginalSubCategoryObj;

    public ToggleGroup                      SubCategoryToggleGroup;
    public Scrollbar                        CategoryScrollbar;

    public GameObject                       ListPanelObj;

    public SWInputFieldBaseInternal         SearchInput;
    public SWButtonBaseInternal             SearchBtn;
    public SWButtonBaseInternal             CleanBtn;
    public GameObject                       OriginalQuestObj;
    public RectTransform                    QuestsContentRect;
    public Scrollbar                        QuestScrollbar;
	
    public GameObject                       DetailPanelObj;
    public RectTransform                    DetailContentRect;
    public Text                             TitleTxt;
    public Text                             DescriptionTxt;
    public RectTransform                    DescriptionRect;
    public Text                             StepsTxt;
    public RectTransform                    StepsRect;
    public Text                             RewardTxt;
    public GameObject                       MiosIconObj;
    public GameObject                       GoldsIconObj;
    public RawImage                         GameItemIconImg;
    public RectTransform                    RewardRect;

    /// <summary>
    /// Category buttons keyed by quest type, created lazily by DisplayCategory and kept between
    /// refreshes.
    /// </summary>
    public Dictionary<int, CategoryItemBaseInternal> CategoryDict = new Dictionary<int, CategoryItemBaseInternal>();
    /// <summary>
    /// DisplayCategory hides every entry here on each refresh.
    /// </summary>
    public Dictionary<int, CategoryItemBaseInternal> SubCategoryDict = new Dictionary<int, CategoryItemBaseInternal>();
    #endregion

    #region private
    /// <summary>
    /// Pool of quest rows built by AddQuestItem; DisplayQuests reuses them in order and hides the
    /// ones it does not need.
    /// </summary>
    private List<QuestsWinItemBaseInternal> _questItems = new List<QuestsWinItemBaseInternal>();
    /// <summary>
    /// -1 means no explicit choice, and DisplayCategory then picks the first quest type it finds.
    /// </summary>
    private int _selectedCategory = -1;
    /// <summary>
    /// -1 disables the background filter in DisplayQuests.
    /// </summary>
    private int _selectedSubCategory = -1;
    private Quest _currentQuest = null;
    #endregion

    public void Show()
    {
        SearchBtn.ToolTipText = ValviVik.Teldevik.Utility.Translation.Get("GeneralSearch");
        CleanBtn.ToolTipText = ValviVik.Teldevik.Utility.Translation.Get("GeneralClean");
        // The Clean button is visible only while the search field holds text.
        CleanBtn.gameObject.SetActive(!string.IsNullOrEmpty(SearchInput.text));

        gameObject.SetActive(true);
        // Must run before DisplayQuests, because it settles _selectedCategory, which the list
        // filter reads.
        DisplayCategory(_selectedCategory);
        DisplayQuests();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    public void SelectCategory(int category)
    {
        _selectedCategory = category;
        // Changing the type clears the background filter, so quests of the new type are not hidden
        // by the previous filter.
        _selectedSubCategory = -1;
        Show();
    }

    public void SelectSubCategory(int subcategory)
    {
        // A -1 request is ignored while any toggle in the group is still on; the filter clears
        // only once all toggles are off.
        if (subcategory == -1 && SubCategoryToggleGroup.AnyTogglesOn())
        {
            return;
        }
        _selectedSubCategory = subcategory;
        Show();
    }

    public void SearchValueOnChanged()
    {
        // Runs on every text change and rebuilds the list immediately.
        DisplayQuests();
        CleanBtn.gameObject.SetActive(!string.IsNullOrEmpty(SearchInput.text));
    }

    public void CleanBtnOnClicked()
    {
        SearchInput.text = "";
        // Rerunning the change handler repopulates the unfiltered list and hides the Clean button.
        SearchValueOnChanged();
        ToolTipBaseInternal.Instance.Hide();
    }

    /// <summary>
    /// Lays out description, steps and reward top to bottom, sizing each block from an estimated
    /// line count. A null quest is recorded, and the panels are left as they were.
    /// </summary>
    public void DisplayQuestDetail(Quest quest)
    {
        _currentQuest = quest;
        if (quest != null)
        {
            ListPanelObj.SetActive(false);
            DetailPanelObj.SetActive(true);

            TitleTxt.text = (string.IsNullOrEmpty(quest.BackgroundName) ? "" : quest.BackgroundName + " - ") + quest.Name;
            DescriptionTxt.text = quest.Description;
            // Estimates about 50 characters per 20-unit line plus 20 of padding: a 120-character
            // description gives (120/50+1)*20+20 = 80.
            int descHeight = (quest.Description.Length / 50 + 1) * 20 + 20;
            DescriptionRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, descHeight);

            StepsTxt.text = "";
            int stepLines = 0;
            // A null StepArray stops the loop at its condition, and steps with empty hints add no
            // text or lines.
            for(int i = 0;quest.StepArray != null && i < quest.StepArray.Length;++i)
            {
                if (!string.IsNullOrEmpty(quest.StepArray[i].Hint))
                {
                    StepsTxt.text += "-" + quest.StepArray[i].Hint.Replace("%PLAYER%",Session.UserName) + "\n";
                    // Each hint counts as length/50+1 lines after the player-name substitution;
                    // hints of 30 and 70 characters give 1+2 = 3 lines, so stepHeight = 3*20+30 =
                    // 90.
                    stepLines += quest.StepArray[i].Hint.Replace("%PLAYER%", Session.UserName).Length / 50 + 1;
                }
            }
            int stepHeight = stepLines * 20 + 30;
            Debug.Log("DisplayQuestDetail: lines=" + stepLines + " StepArray=" + (quest.StepArray != null ? quest.StepArray.Length : 0));
            StepsRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, stepHeight);
            // Places the steps block below the description by subtracting descHeight from the
            // description's world Y.
            StepsRect.position = new Vector3(StepsRect.position.x, DescriptionRect.position.y - descHeight, StepsRect.position.z);

            // The reward area is cleared first, so a previous quest's reward stays hidden when
            // this quest has no reward or an unmatched reward type.
            RewardTxt.text = "";
            MiosIconObj.SetActive(false);
            GoldsIconObj.SetActive(false);
            GameItemIconImg.gameObject.SetActive(false);
            if (quest.RewardID > 0)
            {
                // The reward arrives through a callback that fills the text and icon; the
                // positioning and sizing below do not wait for it.
                App.AppBootstrap.GetReward(quest.RewardID, delegate (GameReward reward) {
                    if (reward.RewardType == (int)Constants.GameRewardType.Mios)
                    {
                        RewardTxt.text = reward.RewardValue + "";
                        MiosIconObj.SetActive(true);
                    }
                    else if (reward.RewardType == (int)Constants.GameRewardType.Gold)
                    {
                        RewardTxt.text = reward.RewardValue + "";
                        GoldsIconObj.SetActive(true);
                    }
                    else if (reward.RewardType == (int)Constants.GameRewardType.GameItem)
                    {
                        RewardTxt.text = reward.RewardDescription;
                        // A game-item icon is loaded only when its name is non-empty and does not
                        // end with "icon.png"; otherwise only the description text appears.
                        if (!string.IsNullOrEmpty(reward.RewardIcon) && !reward.RewardIcon.EndsWith("icon.png"))
                        {
                            string path = App.AppBootstrap.GetGameRewardIconLocalPath(reward.RewardIcon);
                            GameItemIconImg.texture = App.AssetLoader.LoadImageFromFile(path, false, false);
                            GameItemIconImg.gameObject.SetActive(true);
                        }
                    }
                });
            }
            RewardRect.position = new Vector3(RewardRect.position.x, DescriptionRect.position.y - descHeight - stepHeight, RewardRect.position.z);

            // Content height is the sum of the three blocks, e.g. 80 + 90 plus the reward rect's
            // current height.
            DetailContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, descHeight+ stepHeight + RewardRect.rect.height);
        }
    }

    public void BackBtnOnClick()
    {
        // Returns to the list without rebuilding it, so the last filter and search results remain.
        ListPanelObj.SetActive(true);
        DetailPanelObj.SetActive(false);
    }

    public void TeleportBtnOnClick()
    {
        // Uses the current step's background when its ID is positive, otherwise the quest's own
        // background; _currentQuest must already be set by DisplayQuestDetail.
        int bgId = (_currentQuest.CurrentStepInfo != null && _currentQuest.CurrentStepInfo.BackgroundID > 0) ? _currentQuest.CurrentStepInfo.BackgroundID : _currentQuest.BackgroundID;
        App.HintManager.ShowTipText(ValviVik.Teldevik.Utility.Translation.Get("GeneralTeleport"), ValviVik.Teldevik.Utility.Translation.Get("GeneralTeleportDesc", ValviVik.Teldevik.Utility.Translation.Get("GeneralQuest") + " - " + _currentQuest.Name), Constants.NoticeType.Info);
        App.WorldManager.SetCurrentBackgroundById(bgId, 0, false);
    }

    /// <summary>
    /// Shows one button per distinct quest type and disables the selected one to mark it.
    /// </summary>
    private void DisplayCategory(int categoryId = -1)
    {
        if (QuestManager.QuestTracker == null || QuestManager.QuestTracker.QuestArray == null)
        {
            return;
        }
        foreach (CategoryItemBaseInternal item in CategoryDict.Values)
        {
            item.gameObject.SetActive(false);
        }
        foreach (CategoryItemBaseInternal item in SubCategoryDict.Values)
        {
            item.gameObject.SetActive(false);
        }
        // Distinct types come in order of first appearance in QuestArray, and SetAsLastSibling
        // makes that the on-screen order.
        IEnumerable<int> categories = QuestManager.QuestTracker.QuestArray.Select(a => a.Type).Distinct();
        foreach(int category in categories)
        {
            if (CategoryDict.ContainsKey(category))
            {
                CategoryDict[category].gameObject.SetActive(true);
            }
            else
            {
                
                CategoryItemBaseInternal item = InitCategoryItem(OriginalCategoryObj, QuestTypeToName(category), category, "");
                CategoryDict.Add(category, item);
            }
            CategoryDict[category].transform.SetAsLastSibling();

            // With -1, the first type claims the selection, and overwriting categoryId keeps later
            // types enabled. A requested ID with no quests disables no button and is kept, so the
            // list then matches no quests.
            if (categoryId == -1 || categoryId == category)
            {
                CategoryDict[category].ItemButton.interactable = false;
                categoryId = category;
            }
            else
            {
                CategoryDict[category].ItemButton.interactable = true;
            }
        }

        _selectedCategory = categoryId;
        CategoryScrollbar.value = 1.0f;
        // The scrollbar is shown only when less than 99% of the content is visible.
        CategoryScrollbar.gameObject.SetActive(CategoryScrollbar.size < 0.99f);
    }

    /// <summary>
    /// Rebuilds the list from the tracker, reusing pooled rows and stacking each one below the
    /// previous by the running height.
    /// </summary>
    private void DisplayQuests()
    {
        ListPanelObj.SetActive(true);
        DetailPanelObj.SetActive(false);
        if(QuestManager.QuestTracker == null || QuestManager.QuestTracker.QuestArray == null){
        	return;
        }
        int index = 0;
        float totalHeight = 0;
        for (int i = 0; i < QuestManager.QuestTracker.QuestArray.Length; ++i)
        {
            Quest quest = QuestManager.QuestTracker.QuestArray[i];
            // Matching is a case-insensitive substring test on name, background name when present,
            // or description, after trimming the keyword.
            string keyword = SearchInput.text.Trim().ToLower();
            if (quest.Type == _selectedCategory
                && (_selectedSubCategory == -1 || _selectedSubCategory == quest.BackgroundID)
                && (string.IsNullOrEmpty(keyword) || quest.Name.ToLower().Contains(keyword) || (quest.BackgroundName != null && quest.BackgroundName.ToLower().Contains(keyword)) || quest.Description.ToLower().Contains(keyword))
            )
            {
                if (index < _questItems.Count)
                {
                    // Init returns the row's height. The row is reset to the template position
                    // before being offset, so repeated refreshes do not accumulate offsets.
                    float height = _questItems[index].Init(quest);
                    _questItems[index].transform.position = OriginalQuestObj.transform.position;
                    _questItems[index].MoveItem(totalHeight);
                    totalHeight += height;
                }
                else
                {
                    totalHeight += AddQuestItem(quest, totalHeight);
                }
                ++index;
            }
        }
        // Hides pooled rows past the last match.
        for (; index < _questItems.Count; ++index)
        {
            _questItems[index].gameObject.SetActive(false);
        }
        // The summed height is divided by the canvas scale factor before sizing the content, e.g.
        // 600 at scale 2 gives 300.
        QuestsContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalHeight/UIManager.CanvasScaleFactor);
        QuestScrollbar.value = 1.0f;
        // The scrollbar threshold is compared against the unscaled total.
        QuestScrollbar.gameObject.SetActive(totalHeight > 300f);
    }

    /// <summary>
    /// Maps a quest type to its translated label; any unlisted type gets the "QuestTypeOther"
    /// label.
    /// </summary>
    private string QuestTypeToName(int id)
    {
        if (id == (int)Constants.QuestType.Daily)
        {
            return ValviVik.Teldevik.Utility.Translation.Get("QuestTypeDaily");
        }
        else if (id == (int)Constants.QuestType.Main)
        {
            return ValviVik.Teldevik.Utility.Translation.Get("QuestTypeMain");
        }
        else if (id == (int)Constants.QuestType.Side)
        {
            return ValviVik.Teldevik.Utility.Translation.Get("QuestTypeSide");
        }
        else if (id == (int)Constants.QuestType.Activity)
        {
            return ValviVik.Teldevik.Utility.Translation.Get("QuestTypeActivity");
        }
        return ValviVik.Teldevik.Utility.Translation.Get("QuestTypeOther");
    }

    private string BackgroundIdToName(int id)
    {
        // The result is the first region whose ID matches, falling back to "Others" when regions
        // are null or the match has no name.
        string categoryName = "Others";
        if (Session.PublicRegions != null )
        {
            Debug.Log("BackgroundIdToName" + Session.PublicRegions.Count);
            string name =
                Session.PublicRegions.Where(a => a.ID == id).Select(a => a.Name).FirstOrDefault();
            categoryName = string.IsNullOrEmpty(name) ? categoryName : name;
        }
        return categoryName;
    }

	/// <summary>
	/// Clones the template under the template's own parent and initialises it. Returns null when
	/// the clone lacks a CategoryItemBaseInternal.
	/// </summary>
	private CategoryItemBaseInternal InitCategoryItem(GameObject originalObj, string name, int categoryid = -1, string categorystr = "")
	{
		GameObject categoryTmp = Instantiate(originalObj);
		categoryTmp.transform.SetParent(originalObj.transform.parent, false);

		CategoryItemBaseInternal item = categoryTmp.GetComponent<CategoryItemBaseInternal>();
		if (item != null)
		{
			item.Init(name, categoryid, categorystr);
		}
        return item;
	}

	/// <summary>
	/// The new row joins the pool only if it has a QuestsWinItemBaseInternal. The method returns
	/// that row's height, or 0 without one, and the caller adds it to its running total.
	/// </summary>
	private float AddQuestItem(Quest quest, float totalHeight = 0)
	{
		float height = 0;
        GameObject questObj = Instantiate(OriginalQuestObj);
        questObj.transform.SetParent(OriginalQuestObj.transform.parent, false);
        questObj.transform.position = OriginalQuestObj.transform.position;

        QuestsWinItemBaseInternal item = questObj.GetComponent<QuestsWinItemBaseInternal>();
        if (item != null)
        {
            height = item.Init(quest);
            _questItems.Add(item);
            item.MoveItem(totalHeight);
        }
        return height;
    }
}
