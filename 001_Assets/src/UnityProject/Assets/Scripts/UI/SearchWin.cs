/*
 * Drives a search panel that sends paged requests through AppBootstrap.LoadSearchResultList. Each
 * category keeps its own offset in a shared dictionary. Each valid reply is added to an
 * accumulated result list. DisplayResults then fills reusable item objects, cloned from a hidden
 * template, with the entries whose category toggles are on. Scrolling to the low end of the
 * scrollbar asks for the next page, and a request counter drops replies from superseded searches.
 * Awake must run before any handler, because it creates the collections they all use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class SearchWinBaseInternal : MonoBehaviour
{
    public SWInputFieldBaseInternal SearchInput;
    public SWButtonBaseInternal SearchBtn;
    public SWButtonBaseInternal CleanBtn;

    public GameObject SearchOptionsObj;

    public Toggle RegionTgl;
    public Toggle UserTgl;
    public Toggle ClothingTgl;
    public Toggle OthersTgl;

    public GameObject SearchResultsObj;
    public GameObject LoadingObj;
    public Text LoadingTxt;
    public GameObject OriginalSearchResultObj;
    public Scrollbar SearchResultsScrollbar;

    private string _currentSearchText;
    /// <summary>
    /// Starts true so the first OnGUI pass moves the scrollbar to its top position.
    /// </summary>
    private bool _SetScrollBarToTop = true;
    private bool _isLoadingData;
    private SearchResultList _searchResultList;
    private List<SearchResultItemBaseInternal> _searchResultItemList;
    /// <summary>
    /// A value of 0 means the category starts from the beginning and -1 means it is fully loaded;
    /// otherwise the whole map is replaced by the offsets the last reply returned.
    /// </summary>
    private Dictionary<SearchResultType, int> _offsets;
    /// <summary>
    /// Bumped on every request and on clearing, so a callback whose captured id no longer matches
    /// is ignored.
    /// </summary>
    private int _searchRequestId;

    // buttons onclick
    public void SearchValueOnChanged()
    {
        // Whitespace-only input counts as empty here. Incrementing the request id makes any reply
        // still in flight get discarded.
        if (string.IsNullOrEmpty(SearchInput.text.Trim()))
        {
            SearchOptionsObj.SetActive(false);
            SearchResultsObj.SetActive(false);
            _searchResultList.Clear();
            CleanResults();
            _currentSearchText = "";
            _searchRequestId++;
            _isLoadingData = false;
        }
        else
        {
            SearchOptionsObj.SetActive(true);
            SearchResultsObj.SetActive(true);
            LoadingData();
        }

        // Uses the untrimmed text, so the clean button stays visible for whitespace-only input.
        CleanBtn.gameObject.SetActive(!string.IsNullOrEmpty(SearchInput.text));

        ToolTipBaseInternal.Instance.Hide();
    }

    public void CleanBtnOnClicked()
    {
        SearchInput.text = "";
        SearchValueOnChanged();
        ToolTipBaseInternal.Instance.Hide();
    }

    public void ToggleOnClicked()
    {
        DisplayResults(true);
    }

    public void DisplayResults(bool setScrollBarToTop = true)
    {
        // With every toggle off, every result type is shown rather than none.
        var isAllDisabled = !ClothingTgl.isOn && !OthersTgl.isOn && !RegionTgl.isOn && !UserTgl.isOn;
        var index = 0;
        for (var i = 0; i < _searchResultList.Count(); i++)
        {
            if ((isAllDisabled || // All options disabled, match all
                (_searchResultList[i].Type == SearchResultType.Clothing && ClothingTgl.isOn) ||
                (_searchResultList[i].Type == SearchResultType.Others && OthersTgl.isOn) ||
                (_searchResultList[i].Type == SearchResultType.Region && RegionTgl.isOn) ||
                (_searchResultList[i].Type == SearchResultType.User && UserTgl.isOn)))
            {
                // Existing items are reused in order, and new ones are created only past the end.
                // With 5 items and 7 matches, items 0–4 are refilled and 2 are created; with 3
                // matches, items 3 and 4 are hidden below.
                if (index < _searchResultItemList.Count())
                {
                    _searchResultItemList[index].Init(_searchResultList[i], true);
                    index++;
                }
                else if (InitSearchResultItem(_searchResultList[i]))
                {
                    index++;
                }
            }
        }

        // Hide rest of items
        while (index < _searchResultItemList.Count())
        {
            _searchResultItemList[index].gameObject.SetActive(false);
            index++;
        }

        // Read by OnGUI, which performs the actual scroll on a later frame.
        _SetScrollBarToTop = setScrollBarToTop;
    }

    public void ScrollbarValueOnChange()
    {
        if (!_isLoadingData)
        {
            // 0.01 is the far end from 1.0, the value OnGUI uses as the top, so reaching it loads
            // the next page.
            if (SearchResultsScrollbar.value < 0.01f)
            {
                LoadingData();
            }
        }
    }

    private void LoadingData()
    {
        var searchStr = SearchInput.text.Trim();
        // New text resets every category offset to 0 and drops accumulated results. The same text
        // only fetches the next page, and only when no request is pending.
        if (_currentSearchText != searchStr)
        {
            _currentSearchText = searchStr;
            foreach (SearchResultType enumValue in Enum.GetValues(typeof(SearchResultType)))
            {
                if (_offsets.ContainsKey(enumValue))
                {
                    _offsets[enumValue] = 0;
                }
                else
                {
                    _offsets.Add(enumValue, 0);
                }
            }

            _searchResultList.Clear();
            Search(searchStr);
        }
        else if (!_isLoadingData)
        {
            Search(searchStr);
        }
    }

    private void Search(string searchstr)
    {
        // Requests only while some category still has a non-negative offset; once all are -1,
        // paging stops.
        if (_offsets.Where(i => i.Value >= 0).Count() > 0)
        {
            _isLoadingData = true;

            // Produces a list with a trailing comma, such as "Region,User,", or an empty string
            // when no toggle is on.
            var categories = (RegionTgl.isOn ? "Region," : "")
                             + (UserTgl.isOn ? "User," : "")
                             + (ClothingTgl.isOn ? "Clothing," : "")
                             + (OthersTgl.isOn ? "Others," : "");

            LoadingObj.SetActive(_isLoadingData);
            var requestId = ++_searchRequestId;
            AppBootstrap.LoadSearchResultList(categories, searchstr, _offsets, searchResultList =>
            {
                if (requestId != _searchRequestId)
                {
                    return;
                }

                if (searchResultList.IsValidResult())
                {
                    // A reply with no offsets marks every category as finished with -1.
                    if (searchResultList.Offsets == null || searchResultList.Offsets.Count == 0)
                    {
                        // All loaded!
                        foreach (SearchResultType enumValue in Enum.GetValues(typeof(SearchResultType)))
                        {
                            if (_offsets.ContainsKey(enumValue))
                            {
                                _offsets[enumValue] = -1;
                            }
                            else
                            {
                                _offsets.Add(enumValue, -1);
                            }
                        }
                    }
                    else
                    {
                        _offsets = searchResultList.Offsets;
                    }

                    _searchResultList.AddRange(searchResultList);

                    // False keeps the scroll position so appended pages don't jump the view.
                    DisplayResults(false);
                }

                // Cleared even for an invalid reply, so a later scroll can try again.
                _isLoadingData = false;
            });
        }
    }

    private void CleanResults()
    {
        for (var i = 0; i < _searchResultItemList.Count(); i++)
        {
            // Items are disposed before the list is emptied; DisplayResults then rebuilds from the
            // template.
            _searchResultItemList[i].Dispose();
        }

        _searchResultItemList.Clear();
    }

    // Instance one SearchItem to fill the data
    private bool InitSearchResultItem(SearchResultData data)
    {
        var result = false;
        if (data != null)
        {
            // The clone shares the template's parent; passing false keeps its local layout.
            // Returns false when data is null or the clone has no item component.
            var searchResultObj = Instantiate(OriginalSearchResultObj);
            searchResultObj.transform.SetParent(OriginalSearchResultObj.transform.parent, false);
            var searchResultScript = searchResultObj.GetComponent<SearchResultItemBaseInternal>();
            if (searchResultScript != null)
            {
                searchResultScript.Init(data, true);
                _searchResultItemList.Add(searchResultScript);
                result = true;
            }
        }

        return result;
    }

    private void Awake()
    {
        SearchBtn.ToolTipText = Translation.Get("GeneralSearch");
        CleanBtn.ToolTipText = Translation.Get("GeneralClean");
        CleanBtn.gameObject.SetActive(false);

        _isLoadingData = false;
        _offsets = new Dictionary<SearchResultType, int>();
        _searchResultList = new SearchResultList();
        _searchResultItemList = new List<SearchResultItemBaseInternal>();

        // Keeps the template itself from showing up as a result.
        OriginalSearchResultObj.SetActive(false);

        // With empty input this hides the options and results and resets search state.
        SearchValueOnChanged();
    }

    private void OnGUI()
    {
        // Set min size:
        if (SearchResultsScrollbar.size < 0.1f)
        {
            SearchResultsScrollbar.size = 0.1f;
        }

        // Scrollbar setValueWithoutNotify
        if (_SetScrollBarToTop)
        {
            // If the value is already 1.0, it is nudged to 0.99 first so that setting 1.0 on the
            // next frame is a real change. The flag clears once 1.0 is set.
            if (SearchResultsScrollbar.value == 1.0f)
            {
                SearchResultsScrollbar.value = 0.99f;
            }
            else
            {
                _SetScrollBarToTop = false;
                SearchResultsScrollbar.value = 1.0f;
            }
        }

        if (_isLoadingData)
        {
            // Time×1.5 wrapped into [0,4) and floored gives 0–3 dots. At 2 s: 3.0 gives 3 dots; at
            // 3 s: 4.5 wraps to 0.5 and gives 0 dots.
            string dots = new string('.', Mathf.FloorToInt(Mathf.Repeat(Time.realtimeSinceStartup * 1.5f, 4.0f)));
            LoadingTxt.text = Translation.Get("GeneralLoading") + dots;
        }
    }
}
