/*
 * Shows a user's achievements as category buttons, subcategory toggles and a stacked list of goal
 * rows. Show obtains the achievements, from the session for the current avatar or else through an
 * asynchronous request, then calls Display. Display first rebuilds the category and subcategory
 * items and then the goal rows. Category items are cloned once from templates and reused through
 * the two dictionaries, while goal rows are pooled in a list. Categories must be drawn first
 * because DisplayCategory fixes _selectedCategory, which DisplayGoal filters by.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using ValviVik.Teldevik;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class GoalsPanelBaseInternal : MonoBehaviour
{

    public GameObject OriginalCategoryObj;

    public GameObject OriginalSubCategoryObj;

    public RectTransform CategoryContentRect;

    public ToggleGroup SubCategoryToggleGroup;

    public Scrollbar CategoryScrollbar;

    public GameObject OriginalGoalObj;

    public RectTransform GoalsContentRect;

    public Scrollbar GoalScrollbar;

    public Dictionary<int, CategoryItemBaseInternal> CategoryDict = new Dictionary<int, CategoryItemBaseInternal>();

    public Dictionary<string, CategoryItemBaseInternal> SubCategoryDict = new Dictionary<string, CategoryItemBaseInternal>();

    private List<GoalItemBaseInternal> _goalItems = new List<GoalItemBaseInternal>();

    /// <summary>
    /// Starts at 0, so the first Show with a non-zero ID loads data; calling Show again for the
    /// same user only redraws the cached achievements.
    /// </summary>
    private uint _userId;

    /// <summary>
    /// -1 means no category is chosen yet; DisplayCategory then selects the first category it meets
    /// and stores it here.
    /// </summary>
    private int _selectedCategory = -1;

    private string _selectedSubCategory = "";

    private AchievementsResponse _achievements;

    public void Show(uint userId)
    {
        gameObject.SetActive(true);
        OriginalCategoryObj.SetActive(false);
        OriginalSubCategoryObj.SetActive(false);
        if (_userId != userId)
        {
            _userId = userId;
            // Session achievements are reused for the current avatar when present; otherwise the
            // callback stores the response and calls Display.
            if (userId == Session.AvatarID)
            {
                if (Session.Achievements != null)
                {
                    _achievements = Session.Achievements;
                    Display();
                    return;
                }
            }
            AppBootstrap.GetUserAchievements( delegate(AchievementsResponse response)
            {
                _achievements = response;
                Display();
            }, userId);
        }
        else
        {
            Display();
        }
    }

    public void Display()
    {
        DisplayCategory(_selectedCategory);
        DisplayGoal();
    }

    public void SelectCategory(int category)
    {
        _selectedCategory = category;
        _selectedSubCategory = "";
        Display();
    }

    public void SelectSubCategory(string subcategory)
    {
        // A non-empty subcategory is always applied; an empty one is applied only when no toggle
        // in the group is on, and an empty value makes DisplayGoal show every group of the
        // category.
        if (!string.IsNullOrEmpty(subcategory) || !SubCategoryToggleGroup.AnyTogglesOn())
        {
            _selectedSubCategory = subcategory;
            Display();
        }
    }

    private void DisplayCategory(int categoryId = -1)
    {
        if (_achievements == null)
        {
            return;
        }
        // Every item is hidden first and re-shown only if its category or group occurs in the
        // current achievements.
        foreach (CategoryItemBaseInternal categoryItemValue in CategoryDict.Values)
        {
            categoryItemValue.gameObject.SetActive(false);
        }
        foreach (CategoryItemBaseInternal subCategoryItemValue in SubCategoryDict.Values)
        {
            subCategoryItemValue.gameObject.SetActive(false);
        }
        IEnumerable<int> categories = _achievements.Select((Achievement a) => a.Category).Distinct();
        using (IEnumerator<int> enumerator = categories.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int category = enumerator.Current;
                if (CategoryDict.ContainsKey(category))
                {
                    CategoryDict[category].gameObject.SetActive(true);
                }
                else
                {
                    CategoryItemBaseInternal categoryItem = InitCategoryItem(OriginalCategoryObj, AchievementCatToName(category), category);
                    CategoryDict.Add(category, categoryItem);
                }
                // Moving each shown item to the end orders the siblings by first appearance in the
                // achievement list.
                CategoryDict[category].transform.SetAsLastSibling();
                // For example, with categories 2, 0 and 3 and categoryId -1, category 2 becomes
                // selected and non-interactable with its groups listed, while 0 and 3 stay
                // clickable.
                if (categoryId != -1 && categoryId != category)
                {
                    CategoryDict[category].ItemButton.interactable = true;
                    continue;
                }
                CategoryDict[category].ItemButton.interactable = false;
                categoryId = category;
                IEnumerable<string> subCategories = _achievements
                    .Where((Achievement s) => s.Category == category)
                    .Select((Achievement s) => s.Group)
                    .Distinct();
                using (IEnumerator<string> enumerator2 = subCategories.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        string subCategory = enumerator2.Current;
                        if (SubCategoryDict.ContainsKey(subCategory))
                        {
                            SubCategoryDict[subCategory].gameObject.SetActive(true);
                            SubCategoryDict[subCategory].ItemToggle.isOn = subCategory == _selectedSubCategory;
                        }
                        else
                        {
                            CategoryItemBaseInternal categoryItemBase = InitCategoryItem(OriginalSubCategoryObj, subCategory, -1, subCategory);
                            SubCategoryDict.Add(subCategory, categoryItemBase);
                        }
                        SubCategoryDict[subCategory].transform.SetAsLastSibling();
                    }
                }
            }
        }
        _selectedCategory = categoryId;
        CategoryScrollbar.value = 1f;
        // The scrollbar is hidden when the content nearly fits, meaning its handle size is at
        // least 0.99.
        CategoryScrollbar.gameObject.SetActive(CategoryScrollbar.size < 0.99f);
    }

    private void DisplayGoal()
    {
        if (_achievements == null)
        {
            return;
        }

        int index = 0;

        float totalHight = 0;

        for (int i = 0; i < _achievements.Count; i++)
        {
            Achievement achievement = _achievements[i];
            if (achievement.Category != _selectedCategory)
            {
                continue;
            }
            if (string.IsNullOrEmpty(_selectedSubCategory) || _selectedSubCategory == achievement.Group)
            {
                if (index < _goalItems.Count)
                {
                    // Reused rows are reset to the template position before moving down, so
                    // offsets from an earlier layout do not add up.
                    _goalItems[index].transform.position = OriginalGoalObj.transform.position;
                    _goalItems[index].MoveItem(totalHight);
                    totalHight += _goalItems[index].Init(_achievements[i], 40);
                }
                else
                {
                    totalHight += AddGoalItem(achievement, totalHight);
                }
                index++;
            }
        }

        // Rows left over from a longer earlier list are hidden rather than destroyed.
        while (index < _goalItems.Count)
        {
            _goalItems[index].gameObject.SetActive(false);
            index++;
        }

        // totalHight is summed from scaled row heights, so dividing by the canvas scale factor
        // converts it back to content units.
        GoalsContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalHight / UIManager.CanvasScaleFactor);
        GoalScrollbar.value = 1f;
        GoalScrollbar.gameObject.SetActive(totalHight > 300f);
    }

    /// <summary>
    /// Categories 0 to 3 each have their own translation key, and every other ID shares one
    /// fallback key.
    /// </summary>
    private string AchievementCatToName(int id)
    {

        if (id == 0)
        {
            return Translation.Get("AchivementCategory0");
        }
        if (id == 1)
        {
            return Translation.Get("AchivementCategory1");
        }
        if (id == 2)
        {
            return Translation.Get("AchivementCategory2");
        }
        if (id == 3)
        {
            return Translation.Get("AchivementCategory3");
        }
        return Translation.Get("AchivementCategoryOthers");
    }

    /// <summary>
    /// The clone keeps the template's parent without keeping world position; the method returns
    /// null when the clone has no CategoryItemBaseInternal.
    /// </summary>
    private CategoryItemBaseInternal InitCategoryItem(GameObject originalObj, string name, int categoryid = -1, string categorystr = "")
    {
        GameObject gameObject = Instantiate(originalObj);
        gameObject.transform.SetParent(originalObj.transform.parent, false);

        CategoryItemBaseInternal itemBase = gameObject.GetComponent<CategoryItemBaseInternal>();
        if (itemBase != null)
        {
            itemBase.Init(name, categoryid, categorystr);
        }

        return itemBase;
    }

    /// <summary>
    /// Clones the goal template, pools the row and places it totalHeight below the template;
    /// returns 0 and pools nothing when the clone lacks GoalItemBaseInternal.
    /// </summary>
    private float AddGoalItem(Achievement achievement, float totalHeight = 0)
    {
        float itemHeight = 0;

        GameObject gameObject = Instantiate(OriginalGoalObj);
        gameObject.transform.SetParent(OriginalGoalObj.transform.parent, false);
        gameObject.transform.position = OriginalGoalObj.transform.position;

        GoalItemBaseInternal itemBase = gameObject.GetComponent<GoalItemBaseInternal>();
        if (itemBase != null)
        {
            itemHeight = itemBase.Init(achievement, 40, 20);
            _goalItems.Add(itemBase);
            itemBase.MoveItem(totalHeight);
        }
        return itemHeight;
    }
}
