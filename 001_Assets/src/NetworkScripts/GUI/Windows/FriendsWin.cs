/*
 * Builds one scrolling list of friend rows in three sections (friends, pending requests, nearby
 * avatars) by reusing the pooled FriendItems rows in order and cloning OriginalFriendObj when the
 * pool runs out. Show walks the sections in sequence with a single shared itemIndex, so each
 * section's rows take consecutive slots. A collapsed section (IsOpened false) adds no rows but
 * still gets its title. usedItemCount records how many slots Show filled, and SearchInputOnChanged
 * relies on it to keep stale pool rows hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

    /// <summary>
    /// Friends Window script - attach to the FriendsWin Game Object.
    /// This window lists the player's friends, friend requests and nearby avatars.
    /// </summary>
    [AddComponentMenu("")] //DontShowInAddComponentMenu
    public class FriendsWinBaseInternal : MonoBehaviour
    {
        /// <summary>
        /// Friends Search input box
        /// </summary>
        public InputField SearchInput;
        
        /// <summary>
        /// Friend items holding each friend info
        /// </summary>
        public List<FriendItemBaseInternal> FriendItems;
        /// <summary>
        /// Friends list scrollbar
        /// </summary>
        public Scrollbar FriendScrollbar;
        /// <summary>
        /// Friends list content area
        /// </summary>
        public RectTransform ContentRect;
        /// <summary>
        /// Original fried item object in the list
        /// </summary>
        public GameObject OriginalFriendObj;

        /// <summary>
        /// Friend Group Title
        /// </summary>
        public FriendsCategoryBaseInternal FriendsTitle;

        /// <summary>
        /// Friend Request Title
        /// </summary>
        public FriendsCategoryBaseInternal RequestsTitle;
        
        /// <summary>
        /// Nearby Title
        /// </summary>
        public FriendsCategoryBaseInternal NearbyTitle;

        /// <summary>
        /// FriendsWin Window Rect Transform
        /// </summary>
        public RectTransform FriendsWinRect;

        /// <summary>
        /// Number of leading FriendItems slots filled by the last Show; rows at or past this index
        /// hold stale data. It starts at 0, so a search before any Show hides every row.
        /// </summary>
        private int usedItemCount = 0;

        /// <summary>
        /// Initializes the FriendsWin
        /// </summary>
        public void Init()
        {
            // Places the window in screen space 50 px from the left edge and 80 px below the top.
            gameObject.transform.position = new Vector3(50f,Screen.height - 80,0f);

            // Screens taller than 760 px get Screen.height - 420 (1080 gives 660), smaller ones a
            // fixed 340. Both rules give 340 at exactly 760, so the height has no jump. Dividing
            // by CanvasScaleFactor converts pixels to canvas units.
            int fringeHeight = Screen.height > 760 ? (int) (Screen.height - 420) : 340;
            FriendsWinRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,fringeHeight / UIManager.CanvasScaleFactor);
            // The template itself is hidden so it never shows up as a list entry; rows are clones
            // of it.
            OriginalFriendObj.SetActive(false);
        }


        /// <summary>
        /// Called when the FriendsWin is shown
        /// </summary>
        public void Show()
        {
            //guest usr open this win will popup confirm box
            if (Session.IsGuest)
            {
                // Guests get a register prompt whose confirm action opens the sign-in page, and
                // the window is never activated.
                ConfirmWinBaseInternal.Instance.Show(App.PlatformChecks.GotoSignPage,null,"",Translation.Get("ConfirmRegister"),
                    Translation.Get("ButtonRegisterNow"), Translation.Get("ButtonNotNow"));
                return;
            }

            gameObject.SetActive(true);
            // One running slot index for all three sections; each row placed advances it, so later
            // sections continue where earlier ones stopped.
            int itemIndex = 0;
            // Show Current Space's Friend List
            if (Session.FriendList != null)
            {
                int friendInSpaceCount = 0;
                bool isInSpace = false;

                // Every friend is counted for the in-space total even when the section is
                // collapsed, so the title count stays correct.
                foreach (Friend friend in Session.FriendList.Friends)
                {           
                    isInSpace = App.WorldBook.IsUserIdInSpace((uint)friend.ID);
                    friendInSpaceCount += isInSpace ? 1: 0;
                    // A collapsed section consumes no slots, leaving them free for the requests
                    // and nearby sections.
                    if (FriendsTitle.IsOpened)
                    {
                        if (itemIndex < FriendItems.Count)
                        {
                            FriendItems[itemIndex].SetFriendInfo(friend, isInSpace);                       
                        }
                        else
                        {
                            // The pool is exhausted here. InitFriendItem appends a new row, so
                            // itemIndex again equals the old count. With 3 pooled rows and 5
                            // friends, indexes 3 and 4 create rows.
                            InitFriendItem(friend, isInSpace);
                        }
                        itemIndex++;
                    }
                }	

                // The title shows friends in the space against the total, for example 2 in space
                // out of 10.
                FriendsTitle.SetName(Translation.Get("FriendsTitle",new[]{friendInSpaceCount.ToString(),Session.FriendList.Friends.Length.ToString()}));

            }
            else
            {
                // The friend list is not loaded yet, so the section title is hidden and a load is
                // requested with a null callback; no friend rows are filled in this call.
                FriendsTitle.gameObject.SetActive(false);
                Session.LoadFriendList(null);
            }
            
            // Moves the title to the end of its parent's child order, after the entries placed so
            // far.
            RequestsTitle.transform.SetAsLastSibling();
            
            //Show Friend Reqeust
            if (Session.FriendRequests != null)
            {
                // An empty or missing request list hides the requests title instead of showing a
                // zero count.
                if (Session.FriendRequests.Count > 0)
                {
                    int friendInSpaceCount = 0;
                    bool isInSpace = false;
                    foreach (FriendRequest request in Session.FriendRequests)
                    {
                        isInSpace = App.WorldBook.IsUserIdInSpace((uint)request.ID);
                        friendInSpaceCount += isInSpace ? 1 : 0;
                        if (RequestsTitle.IsOpened)
                        {
                            if (itemIndex < FriendItems.Count)
                            {
                                FriendItems[itemIndex].SetFriendInfo(request, isInSpace);
                            }
                            else
                            {
                                InitFriendItem(request, isInSpace);
                            }
                            itemIndex++;
                        }    
                    }
                    RequestsTitle.SetName(Translation.Get("FriendRequest",new []{friendInSpaceCount.ToString(),Session.FriendRequests.Count.ToString()}));
                }
                else
                {
                    RequestsTitle.gameObject.SetActive(false);
                }
            }
            else
            {
                RequestsTitle.gameObject.SetActive(false);
            }
            
            NearbyTitle.transform.SetAsLastSibling();
            //Show NearBy AvatarInfo
            if (App.WorldManager.avatarComponents!=null)
            {
                if (App.WorldManager.avatarComponents.Count > 0)
                {
                    // The count covers every avatar component, even when the section is collapsed.
                    NearbyTitle.SetName(Translation.Get("FriendsNearby",new[]{App.WorldManager.avatarComponents.Count.ToString()}));
                    
                    if (NearbyTitle.IsOpened)
                    {
                        // Each nearby avatar becomes a temporary Friend built from the dictionary
                        // key as ID, the avatar's username and Intimity 0. It is always marked as
                        // in the space.
                        foreach (KeyValuePair<uint, AvatarComponentBaseInternal> view in App.WorldManager.avatarComponents)
                        {
                            Friend friend = new Friend();
                            friend.ID = (int) view.Key;
                            friend.Name = view.Value.Username;
                            friend.Intimity = 0;
                            if (itemIndex < FriendItems.Count)
                            {
                                FriendItems[itemIndex].SetFriendInfo(friend, true);
                            }
                            else
                            {
                                InitFriendItem(friend, true);
                            }
                            itemIndex++;
                        }                        
                    }
                    

                }
                else
                {
                    NearbyTitle.gameObject.SetActive(false);
                }
            }
            else
            {
                NearbyTitle.gameObject.SetActive(false);
            }

            // Slots from itemIndex onward were not filled this time and are hidden. usedItemCount
            // lets the search filter keep them hidden.
            usedItemCount = itemIndex;
            for (; itemIndex < FriendItems.Count; itemIndex++)
                FriendItems[itemIndex].gameObject.SetActive(false);
        }


        /// <summary>
        /// Called when the FriendsWin is hidden
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Called when the search input text is changed.
        /// Shows/hides the friends list items based on search criteria.
        /// </summary>
        public void SearchInputOnChanged()
        {
            // An empty search shows all used rows.
            bool showAll = string.IsNullOrEmpty(SearchInput.text);
            for(int i=0; i<FriendItems.Count; i++)
                if ((showAll || FriendItems[i].NameTxt.text.ToLower().Contains(SearchInput.text.ToLower())) && FriendItems[i].FriendId > 0 && i < usedItemCount)
                    FriendItems[i].gameObject.SetActive(true);
                else
                    FriendItems[i].gameObject.SetActive(false);

            // The scrollbar is shown only when its handle size is below 1, that is, when the
            // content is taller than the view.
            FriendScrollbar.gameObject.SetActive(FriendScrollbar.size < 1);
        }

         

        /// <summary>
        /// Creates new friend item in top nav - from OriginalFriendObj
        /// </summary>
        /// <returns>Returns true if new friend item was created, or false if something went wrong.</returns>
        private bool InitFriendItem(Friend friendInfo, bool isOnline)
        {
            // Returns true only when a row was cloned, filled and added to the pool. It returns
            // false for null info or when the clone has no FriendItemBaseInternal; Show ignores
            // the result.
            bool ret = false;
            if (friendInfo != null)
            {
                GameObject friendObj = Instantiate(OriginalFriendObj);
                // Passing false keeps the clone's local layout values instead of its world
                // position, so it sits among the template's sibling rows.
                friendObj.transform.SetParent(OriginalFriendObj.transform.parent, false);
                FriendItemBaseInternal friendItem = friendObj.GetComponent<FriendItemBaseInternal>();
                if (friendItem != null)
                {
                    friendItem.SetFriendInfo(friendInfo, isOnline);
                    FriendItems.Add(friendItem);
                    ret = true;
                    FriendScrollbar.gameObject.SetActive(FriendScrollbar.size < 1);
                }
            }
            return ret;
        }

        /// <summary>
        /// Overload for pending requests; it follows the same clone, fill and append steps as the
        /// Friend version.
        /// </summary>
        private bool InitFriendItem(FriendRequest friendInfo, bool isOnline)
        {
            bool ret = false;
            if (friendInfo != null)
            {
                GameObject friendObj = Instantiate(OriginalFriendObj);
                friendObj.transform.SetParent(OriginalFriendObj.transform.parent, false);
                FriendItemBaseInternal friendItem = friendObj.GetComponent<FriendItemBaseInternal>();
                if (friendItem != null)
                {
                    friendItem.SetFriendInfo(friendInfo, isOnline);
                    FriendItems.Add(friendItem);
                    ret = true;
                    FriendScrollbar.gameObject.SetActive(FriendScrollbar.size < 1);
                }
            }
            return ret;
        }

    }
