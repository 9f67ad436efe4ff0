/*
 * Auction window with three tabs (all auctions, my bids, my auctions), where the selected tab is
 * the button that is not interactable. Each tab's list is fetched once through
 * AppBootstrap.GetAuctionList and cached behind a loaded flag and a loading flag. Display picks
 * the cached list of whichever tab is selected, filters it against the search text, and fills a
 * pool of item views that is reused across tabs. The all-auctions tab requests one page of
 * _pageSize and counts as loaded only when the server returns less than a full page. Guests get a
 * registration prompt instead of the window.
 */
using System;
using System.Collections.Generic;
using App;
using ValviVik.Teldevik;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class AuctionWinBaseInternal : MonoBehaviour {
    /// <summary>
    /// Page size for the all-auctions requests; the other tabs request with size 0.
    /// </summary>
    private const int _pageSize = 50;

    //All Auction:
    public AddAuctionWinBaseInternal AddAuctionWin;
    public Button AllAuctionsBtn;
    public Button MyBidsBtn;
    public Button MyAuctionsBtn;
    public InputField SearchInput;
    public GameObject OriginalAuctionItemObj;
    public Scrollbar AuctionScrollbar;
    public GridLayoutGroup AuctionContentGridGroup;
    public RectTransform AuctionContentRect;
    private AuctionList _allAuctionList;
    private bool _isAllAuctionsLoaded = false;
    private bool _isAllAuctionsLoading = false;
    private AuctionList _myBidList;
    private bool _isMyBidsLoaded = false;
    private bool _isMyBidsLoading = false;
    private AuctionList _myAuctionList;
    private bool _isMyAuctionsLoaded = false;
    private bool _isMyAuctionsLoading = false;
    private List<AuctionItemBaseInternal> _auctionItems = new List<AuctionItemBaseInternal>();
    private string _allAuctionsSearch = "";
    private string _myBidsSearch = "";
    private string _myAuctionsSearch = "";

    public void Show() {
        if(Session.IsGuest) {
            ConfirmWinBaseInternal.Instance.Show(() => {
                PlatformChecks.ShowRegister();
            }, null, "", Translation.Get("ConfirmRegister"), Translation.Get("ButtonRegisterNow"), Translation.Get("ButtonNotNow"));
        } else {
            gameObject.SetActive(true);
            // Clearing the flag makes each opening of the window fetch the bids again.
            _isMyBidsLoaded = false;
            MyBidsBtnOnClick();
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void AllAuctionsBtnOnClick() {
        AllAuctionsBtn.interactable = false;
        MyBidsBtn.interactable = true;
        MyAuctionsBtn.interactable = true;
        SearchInput.text = _allAuctionsSearch;
        DisplayAllAuctions();
    }

    public void MyBidsBtnOnClick() {
        AllAuctionsBtn.interactable = true;
        MyBidsBtn.interactable = false;
        MyAuctionsBtn.interactable = true;
        SearchInput.text = _myBidsSearch;
        DisplayMyBids();
    }

    public void MyAuctionsBtnOnClick() {
        AllAuctionsBtn.interactable = true;
        MyBidsBtn.interactable = true;
        MyAuctionsBtn.interactable = false;
        SearchInput.text = _myAuctionsSearch;
        DisplayMyAuctions();
    }

    // 'interactable' false means it's selected:
    public void SearchBtnOnClick() {
        // Only the selected tab's stored search text takes the input, so each tab keeps its own
        // search.
        _allAuctionsSearch = AllAuctionsBtn.interactable ? _allAuctionsSearch : SearchInput.text;
        _myBidsSearch = MyBidsBtn.interactable ? _myBidsSearch : SearchInput.text;
        _myAuctionsSearch = MyAuctionsBtn.interactable ? _myAuctionsSearch : SearchInput.text;

        // Loaded all-auctions data or another selected tab is filtered locally in Display;
        // otherwise the server is searched with the trimmed text. That callback does not set
        // _isAllAuctionsLoaded, so a later DisplayAllAuctions fetches again without the search.
        if(_isAllAuctionsLoaded || !MyBidsBtn.interactable || !MyAuctionsBtn.interactable) {
            Display();
        } else {
            _isAllAuctionsLoading = true;
            AppBootstrap.GetAuctionList(auctionList => {
                _isAllAuctionsLoading = false;
                _allAuctionList = auctionList;
                Display();
            }, "allauctions", SearchInput.text.Trim(), _pageSize, 0);
        }
    }

    public void AddAuctionBtnOnClick() {
        AddAuctionWin.Show();
    }

    /// <summary>
    /// Resets the loaded flag of the selected tab only, so its click handler fetches it again.
    /// </summary>
    public void RefreshBtnOnClick() {
        if(!AllAuctionsBtn.interactable) {
            _isAllAuctionsLoaded = false;
            AllAuctionsBtnOnClick();
        } else if(!MyBidsBtn.interactable) {
            _isMyBidsLoaded = false;
            MyBidsBtnOnClick();
        } else if(!MyAuctionsBtn.interactable) {
            _isMyAuctionsLoaded = false;
            MyAuctionsBtnOnClick();
        }
    }

    public void DisplayAllAuctions() {
        if(_isAllAuctionsLoaded) {
            Display();
        } else if(!_isAllAuctionsLoading) {
            _isAllAuctionsLoading = true;
            AppBootstrap.GetAuctionList(AllAuctionsCB, "allauctions", "", _pageSize, 0);
        }
    }

    public void DisplayMyBids() {
        if(_isMyBidsLoaded) {
            Display();
        } else if(!_isMyBidsLoading) {
            _isMyBidsLoading = true;
            AppBootstrap.GetAuctionList(auctionList => {
                _isMyBidsLoading = false;
                _isMyBidsLoaded = true;
                _myBidList = auctionList;
                Display();
            }, "mybids", "", 0, 0);
        }
    }

    public void DisplayMyAuctions() {
        if(_isMyAuctionsLoaded) {
            Display();
        } else if(!_isMyAuctionsLoading) {
            _isMyAuctionsLoading = true;
            AppBootstrap.GetAuctionList(auctionList => {
                _isMyAuctionsLoading = false;
                _isMyAuctionsLoaded = true;
                _myAuctionList = auctionList;
                Display();
            }, "myauctions", "", 0, 0);
        }
    }

    public void Display() {
        // If no tab is selected or its list has not arrived, the list stays null and all pooled
        // items are hidden below.
        var auctionList = (AuctionList)null;
        if(!AllAuctionsBtn.interactable)
            auctionList = _allAuctionList;
        else if(!MyBidsBtn.interactable)
            auctionList = _myBidList;
        else if(!MyAuctionsBtn.interactable)
            auctionList = _myAuctionList;

        var index = 0;
        if(auctionList != null && auctionList.AuctionInfos != null)
            foreach(var item in auctionList.AuctionInfos) {
                // Case-insensitive substring match on Category or Name; an empty search shows
                // everything.
                if(!String.IsNullOrEmpty(SearchInput.text)) {
                    if(!item.Category.ToLower().Contains(SearchInput.text.ToLower()) &&
                       !item.Name.ToLower().Contains(SearchInput.text.ToLower()))
                        continue;
                }
                // Pooled views are reused in order and new ones are cloned only when the pool is
                // too small.
                if(index < _auctionItems.Count) {
                    _auctionItems[index].Show(item);
                } else {
                    InitAuctionItem(item);
                }
                index++;
            }

        var cellSize = AuctionContentGridGroup.cellSize.y;
        // Reserves one row beyond the shown items: 3 items with a cell height of 100 give 400.
        float height = cellSize * (index + 1);
        AuctionContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        // Hides pooled views beyond the current count instead of destroying them.
        while(index < _auctionItems.Count) {
            _auctionItems[index].gameObject.SetActive(false);
            index++;
        }
    }

    public void AddAuctions() {
        // Forces a reload of the user's own auctions and switches to that tab.
        if(_isMyAuctionsLoaded) {
            _isMyAuctionsLoaded = false;
        }
        MyAuctionsBtnOnClick();
    }

    private void InitAuctionItem(AuctionInfo auction) {
        var obj = Instantiate(OriginalAuctionItemObj);
        obj.transform.SetParent(OriginalAuctionItemObj.transform.parent, false);
        var item = obj.GetComponent<AuctionItemBaseInternal>();
        if(item != null) {
            item.Show(auction);
            _auctionItems.Add(item);
        }
    }

    private void AllAuctionsCB(AuctionList auctionList) {
        _isAllAuctionsLoading = false;
        _isAllAuctionsLoaded = true;

        if(auctionList != null && auctionList.AuctionInfos != null) {
            // 50 results (a full page) leave the tab unloaded so the next display fetches again,
            // while 12 results mark it loaded. A null list keeps it loaded.
            _isAllAuctionsLoaded = auctionList.AuctionInfos.Length < _pageSize;
        }
        _allAuctionList = auctionList;
        Display();
    }
}
