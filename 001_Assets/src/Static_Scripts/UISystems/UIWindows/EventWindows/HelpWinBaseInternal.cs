/*
 * Help window with two panels: a browsable FAQ and a form for sending a support request. The FAQ
 * is fetched only while _faq is still null, normalised and indexed by question text in FAQDict,
 * and later opens reuse it. DisplayCategory redraws the list from _faq and the current selection,
 * reusing pooled category and question items cloned from hidden templates. SelectCategory and
 * SelectSubCategory update the selection and the answer text. The request panel checks its two
 * fields and posts them as an issue, and guests are offered registration instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using ValviVik.Teldevik;
using Utility = ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class HelpWinBaseInternal : MonoBehaviour
{
    public Button KnowledgeBtn;
    public Button RequestBtn;
    public GameObject KnowledgePanelObj;
    public GameObject OriginalHelpCategoryItemObj;
    public GameObject OriginalHelpSubCategoryItemObj;
    public ToggleGroup SubCategoryToggleGroup;
    public Text QuestionTxt;
    public Text AnswerTxt;
    public GridLayoutGroup CategoryGridGroup;
    public RectTransform CategoryRect;
    public GameObject RequestPanelObj;
    public InputField TitleInput;
    public InputField DescriptionInput;
    public Text ErrorTxt;

    /// <summary>
    /// Stays null until the first fetch completes. DisplayCategory reads it, so the list is built
    /// only after it is set.
    /// </summary>
    private FAQ _faq;
    private string _selectedCategory = "";
    private string _selectedSubCategory = "";
    /// <summary>
    /// Maps trimmed question text to its answer. For duplicate questions the first answer is kept.
    /// </summary>
    public Dictionary<string, string> FAQDict = new Dictionary<string, string>();
    /// <summary>
    /// These pools of created items are reused by index on each redraw, so new clones are made only
    /// when a longer list is needed.
    /// </summary>
    private List<CategoryItemBaseInternal> _categoryList = new List<CategoryItemBaseInternal>();
    private List<CategoryItemBaseInternal> _subCategoryList = new List<CategoryItemBaseInternal>();

    public void Show()
    {
        if (_faq == null)
        {
            // The window is shown right away, and the list is built in this callback once the FAQ
            // arrives.
            App.AppBootstrap.GetFAQ((FAQ faq) =>
            {
                _faq = faq;

                foreach (FAQCategory category in faq.Items)
                {
                    foreach (FAQCategoryItem item in category.Item)
                    {
                        // Literal backslash-n sequences are removed from each question and the
                        // result is stored back. The same text then serves as the item label and
                        // as the dictionary key.
                        item.Question = item.Question.Trim().Replace("\\n", "");
                        item.Answer = item.Answer.Trim();

                        if (!FAQDict.ContainsKey(item.Question))
                        {
                            FAQDict.Add(item.Question, item.Answer);
                        }
                    }
                }

                KnowledgeBtnOnClick();
            });
        }
        else {
            KnowledgeBtnOnClick();
        }

        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void KnowledgeBtnOnClick()
    {
        KnowledgeBtn.interactable = false;
        RequestBtn.interactable = true;
        // Brings the other tab's button to the front of its siblings.
        RequestBtn.transform.SetAsLastSibling();

        KnowledgePanelObj.SetActive(true);
        RequestPanelObj.SetActive(false);

        DisplayCategory();
    }

    public void RequestBtnOnClick()
    {
        if (Session.IsGuest)
        {
            ConfirmWinBaseInternal.Instance.Show(App.PlatformChecks.OpenRegisterURL, null, "", Utility.Translation.Get("ConfirmRegister"), Utility.Translation.Get("ButtonRegisterNow"), Utility.Translation.Get("ButtonNotNow"));

            return;
        }

        KnowledgeBtn.interactable = true;
        KnowledgeBtn.transform.SetAsLastSibling();
        RequestBtn.interactable = false;

        KnowledgePanelObj.SetActive(false);
        RequestPanelObj.SetActive(true);
    }

    public void SubmitRequestBtnOnClick()
    {
        ErrorTxt.text = "";

        // The fields are checked in order, title first, and only the first failing one is
        // reported.
        if (TitleInput.text.Trim() == "")
        {
            ErrorTxt.text = Utility.Translation.Get("HelpWinQuestionEmpty");
            return;
        }

        if (DescriptionInput.text.Trim() == "")
        {
            ErrorTxt.text = Utility.Translation.Get("HelpWinDescriptionEmpty");
            return;
        }

        // The inputs are cleared and the window hidden without waiting for the reply. The
        // received-request notice appears when the response callback runs.
        App.AppBootstrap.PostIssue(TitleInput.text.Trim(), DescriptionInput.text.Trim(), (GenericResponse text) =>
        {
            InfoWinBaseInternal.Show(Utility.Translation.Get("HelpWinRequestReceived"), "", Utility.Translation.Get("ButtonAlright"));
        });
        TitleInput.text = "";
        DescriptionInput.text = "";

        Hide();
    }

    /// <summary>
    /// Changing category clears the chosen question, so no question is matched again during the
    /// redraw.
    /// </summary>
    public void SelectCategory(string category, int categoryid = -1)
    {
        _selectedCategory = category;
        _selectedSubCategory = "";

        DisplayCategory();
    }

    public void SelectSubCategory(string subcategory, int categoryid = -1)
    {
        // A non-empty question is always taken. An empty one is taken only when no toggle in the
        // group is on.
        if (subcategory != "" || !SubCategoryToggleGroup.AnyTogglesOn())
        {
            _selectedSubCategory = subcategory;

            // A question missing from FAQDict shows the translated choose-question prompt with an
            // empty answer.
            if (FAQDict.ContainsKey(subcategory))
            {
                DisplayAnswer(subcategory, FAQDict[subcategory]);
            }
            else {
                DisplayAnswer(Utility.Translation.Get("HelpWinChooseQuestion"), "");
            }
        }
    }

    /// <summary>
    /// Walks every category and fills or creates one item for each. For the selected category it
    /// also fills one item per question. i counts the category items used and j the question items
    /// used.
    /// </summary>
    private void DisplayCategory()
    {
        int i = 0;
        int j = 0;

        foreach (FAQCategory category in _faq.Items)
        {
            if (i >= _categoryList.Count)
            {
                CategoryItemBaseInternal categoryItem = InitCategoryItem(OriginalHelpCategoryItemObj, category.Title, SelectCategory);

                if (categoryItem != null)
                {
                    _categoryList.Add(categoryItem);
                    i++;
                }
            }
            else {
                // A reused item is re-initialised, re-enabled and moved to the end, so sibling
                // order follows the FAQ order.
                _categoryList[i].Init(category.Title, SelectCategory);
                _categoryList[i].ItemButton.interactable = true;
                _categoryList[i].transform.SetAsLastSibling();
                i++;
            }

            if (category.Title == _selectedCategory)
            {
                // The selected category's button is disabled to mark it as open.
                _categoryList[i - 1].ItemButton.interactable = false;

                foreach (FAQCategoryItem subcategory in category.Item)
                {
                    if (j >= _subCategoryList.Count)
                    {
                        CategoryItemBaseInternal subcategoryItem = InitCategoryItem(OriginalHelpSubCategoryItemObj, subcategory.Question, SelectSubCategory);

                        if (subcategoryItem != null)
                        {
                            _subCategoryList.Add(subcategoryItem);
                            j++;
                        }
                    }
                    else {
                        _subCategoryList[j].Init(subcategory.Question, SelectSubCategory);
                        // Reused question toggles start off. The question matching
                        // _selectedSubCategory gets its answer shown just below.
                        _subCategoryList[j].ItemToggle.isOn = false;
                        _subCategoryList[j].transform.SetAsLastSibling();
                        j++;
                    }

                    if (subcategory.Question == _selectedSubCategory)
                    {
                        DisplayAnswer(subcategory.Question, subcategory.Answer);
                    }
                }
            }
        }

        // The list is one grid cell tall per shown row. For example, 5 categories plus 3 questions
        // with 40-unit cells gives 8 * 40 = 320.
        float height = CategoryGridGroup.cellSize.y * (i + j);
        CategoryRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        // Question items left over from a longer earlier list are hidden.
        while (j < _subCategoryList.Count)
        {
            _subCategoryList[j].gameObject.SetActive(false);
            j++;
        }
    }

    private void DisplayAnswer(string question, string answer)
    {
        QuestionTxt.text = question;
        AnswerTxt.text = answer;
    }

    /// <summary>
    /// Clones a template under the template's own parent, keeping local layout rather than world
    /// position. It returns the clone's item component, or null if the clone has none.
    /// </summary>
    private CategoryItemBaseInternal InitCategoryItem(GameObject originalObj, string name, Action<string, int> itemOnClicked)
    {
        GameObject categoryItem = Instantiate(originalObj) as GameObject;
        categoryItem.transform.SetParent(originalObj.transform.parent, false);

        CategoryItemBaseInternal categoryItemComponent = categoryItem.GetComponent<CategoryItemBaseInternal>();

        if (categoryItemComponent != null)
        {
            categoryItemComponent.Init(name, itemOnClicked);
        }

        return categoryItemComponent;
    }

    /// <summary>
    /// The templates are hidden so that only the clones appear in the list.
    /// </summary>
    private void Awake()
    {
        OriginalHelpCategoryItemObj.SetActive(false);
        OriginalHelpSubCategoryItemObj.SetActive(false);
    }
}
