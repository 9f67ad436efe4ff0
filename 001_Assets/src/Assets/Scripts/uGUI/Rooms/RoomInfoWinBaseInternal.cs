/*
 * Shows a window with a room's profile and its member lists, and lets owners and admins edit the
 * room's settings. Show resets the window and requests the profile from AppBootstrap. Its callback
 * stores the profile, fills the info panel and calls DisplayAdmins, which works out the player's
 * role and picks the action buttons. DisplayMembers and the edit, apply and delete handlers then
 * read the stored profile and role. Member rows are reused from pooled lists, so switching tabs or
 * refreshing recycles rows instead of creating new ones.
 */
using App;
using ValviVik.Teldevik.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[UnityEngine.AddComponentMenu("")]
public class RoomInfoWinBaseInternal : MonoBehaviour
{
    public RawImage HeadImg;
    public Text TittleTxt;
    public SWButtonBaseInternal InfoBtn;
    public SWButtonBaseInternal MembersBtn;

    public GameObject InfoPanel;

    public GameObject InfoStaticPanel;
    public RawImage PreviewImg;
    public Text NameTxt;
    public Text SinceTxt;
    public Text DescriptionTxt;
    public Text AccessTxt;
    public Text SpawnTxt;
    public Text VoipTxt;
    public InputField UrlInput;
    public InputField EmbedInput;
    public GameObject OriginalAdminObj;

    public SWButtonBaseInternal ApplyBtn;
    public SWButtonBaseInternal EnterBtn;
    public SWButtonBaseInternal LikeBtn;
    public SWButtonBaseInternal MarkBtn;

    /// <summary>
    /// Id of the room on display; set by Show's callback and cleared by Refresh. Enter and Like do
    /// nothing while it is zero.
    /// </summary>
    int _roomId;    
    /// <summary>
    /// Compact rows cloned from OriginalAdminObj for owners and admins; DisplayAdmins disposes all
    /// of them and rebuilds the list on every call.
    /// </summary>
    List<MemberItemBaseInternal> _adminList;
    /// <summary>
    /// The head image's texture as it was at Awake, reused whenever a room has no icon or preview
    /// image.
    /// </summary>
    Texture _defaultHeadImg;
    /// <summary>
    /// Last profile received in Show; DisplayMembers adds entries to its Members list at run time.
    /// </summary>
    RoomProfile _profile;

    public GameObject InfoEditPanel;
    public Text NameLabelTxt;
    public InputField NameInput;
    public Text DescriptionLabelTxt;
    public InputField DescriptionInput;
    public Toggle FreeTgl;
    public Toggle FriendsTgl;
    public Toggle ApprovedTgl;
    public Toggle NoSpawnTgl;
    public Toggle AdminOnlyTgl;
    public Toggle AnyoneTgl;
    public Toggle VoipDisableTgl;
    public Toggle VoipAdminOnlyTgl;
    public Toggle VoipAnyoneTgl;
    public InputField SpawnInput;
    public Text ErrorInfoTxt;
    public SWButtonBaseInternal InfoEditBtn;
    public Text InfoEditBtnTxt;
    public SWButtonBaseInternal InfoSaveBtn;
    public Text InfoSaveBtnTxt;

    public GameObject MembersPanel;
    public GameObject OriginalMemberObj;
    public MembersCategoryBaseInternal MembersTitle;
    public MembersCategoryBaseInternal RequestsTitle;
    public MembersCategoryBaseInternal BlacklistTitle;
    public GridLayoutGroup ContentGridGroup;
    public RectTransform ContentRect;
    /// <summary>
    /// Pool of full member rows. DisplayMembers reuses them by position, creates new rows only when
    /// the pool runs short and hides the rest.
    /// </summary>
    List<MemberItemBaseInternal> _memberItemList;
    /// <summary>
    /// The player's role in this room. Show resets it to Invalid, DisplayAdmins sets it, and it
    /// decides which buttons and member sections are shown.
    /// </summary>
    MemberRole _playerRole;

    public string RoomName
    {
        get
        {
            // Throws if read before any profile has arrived, because _profile is only set in
            // Show's callback.
            return _profile.Name;
        }
    }

    public void Show(int id)
    {
        // Ids of zero or below are ignored, and the window keeps whatever it showed before.
        if (id <= 0)
        {
            return;
        }
        // Moves the window last among its siblings so it draws on top, then resets the tab, the
        // panels and every action button until the profile arrives.
        transform.SetAsLastSibling();
        InfoBtnOnClick();
        InfoStaticPanel.SetActive(true);
        InfoEditPanel.SetActive(false);
        ApplyBtn.gameObject.SetActive(false);
        EnterBtn.gameObject.SetActive(false);
        LikeBtn.gameObject.SetActive(false);
        MarkBtn.gameObject.SetActive(false);
        InfoEditBtn.gameObject.SetActive(false);
        InfoSaveBtn.interactable = true;
        _playerRole = MemberRole.Invalid;

        LoadingWinBaseInternal.Instance.Show();

        // The profile arrives asynchronously; the window is activated below right away, and the
        // loading indicator is hidden only once this callback has filled everything in.
        AppBootstrap.GetRoomInfo(id, (RoomProfile profile) =>
        {
            _roomId = profile.RoomId;

            _profile = profile;
            if (string.IsNullOrEmpty(profile.Icon))
            {
                HeadImg.texture = _defaultHeadImg;
            }
            else
            {
                // Textures load asynchronously, so an older icon request could still finish after
                // a newer room is shown.
                AssetLoader.GetTexture(profile.Icon, (Texture2D texture) =>
                {
                    HeadImg.texture = texture;
                }, false, true, false);
            }
            // The scale is reset first because only the preview-image callback sets it, and a room
            // with no preview would otherwise keep the last room's stretch.
            PreviewImg.rectTransform.localScale = Vector3.one;
            if (string.IsNullOrEmpty(profile.PreviewImage))
            {
                PreviewImg.texture = _defaultHeadImg;
            }
            else
            {
                AssetLoader.GetTexture(profile.PreviewImage, (Texture2D texture) =>
                {
                    // Stretches the image vertically to keep the texture's aspect ratio at the
                    // rect's width. Example: a 400x200 rect and an 800x600 texture give a scale of
                    // 0.5, a shown height of 300 and a y scale of 300 / 200 = 1.5.
                    float scale = PreviewImg.rectTransform.rect.width / texture.width;
                    PreviewImg.rectTransform.localScale = new Vector3(1, (texture.height * scale) / PreviewImg.rectTransform.rect.height, 1);
                    PreviewImg.texture = texture;
                }, false, true, false);
            }

            TittleTxt.text = profile.Name;
            NameTxt.text = Translation.Get("ProfileName") + " " + profile.Name;
            SinceTxt.text = Translation.Get("ProfileSince") + " " + profile.Since;
            // Example: 1234 visits and FileSize 5 give "1,234 visitors, less than 5MB." and then
            // the description on the next line; a FileSize of 0 or less drops the size part.
            DescriptionTxt.text = profile.Visits.ToString("N0") + " visitors" + (profile.FileSize > 0 ? ", less than " + profile.FileSize.ToString() + "MB" : "") + ".\n" + profile.Description;
            // The translation key is built from the enum's numeric value, so each AccessType and
            // Voip value needs its own numbered key.
            AccessTxt.text = Translation.Get("RoomAccess" + ((int)profile.Acess).ToString());
            VoipTxt.text = Translation.Get("RoomVoip" + ((int)profile.Voip).ToString());
            // Limits 0, 1 and 2 each have their own key. Larger limits reuse the key for 2 and add
            // a time phrase, so a limit of 10 shows the RoomSpawn2 text and then RoomSpawnTime
            // filled with "10".
            if (profile.SpawnLimit < 3)
            {
                SpawnTxt.text = Translation.Get("RoomSpawn" + profile.SpawnLimit.ToString());
            }
            else
            {
                SpawnTxt.text = Translation.Get("RoomSpawn2") + " " + Translation.Get("RoomSpawnTime", new string[] { profile.SpawnLimit.ToString() });
            }
            // Turns the base API address into a page address: the scheme becomes http and the
            // "worldapi" segment becomes "locations/" plus the room's custom Url, or the numeric
            // id when Url is empty. Example: with no Url and id 42, it ends in "locations/42".
            UrlInput.text = AppBootstrap.BaseUrl.Replace("https://", "http://").Replace("worldapi", "locations/" + (!string.IsNullOrEmpty(profile.Url) ? profile.Url : _roomId.ToString()));
            string embedURL = "<iframe allowfullscreen=true width=100% height=99% frameborder=0 src=\"http://worlds.example/embedded/{0}/{your_site_name}\" scrolling=auto></iframe>";
            // Only the "{0}" placeholder is filled with the room id; the site-name placeholder is
            // left for the user to edit.
            EmbedInput.text = embedURL.Replace("{0}", _roomId.ToString());

            // Must run after _profile is assigned, because it reads the member list and sets
            // _playerRole, which DisplayMembers and the edit handler rely on.
            DisplayAdmins();

            LoadingWinBaseInternal.Instance.Hide();
        });
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reloads the window only when it is open on this same room. A closed window just forgets its
    /// room id, so Enter and Like do nothing until the next Show.
    /// </summary>
    public void Refresh(int roomId)
    {
        if (gameObject.activeSelf)
        {
            if (roomId == _roomId)
            {
                // The id is cleared before the reload, so nothing acts on the stale room while the
                // new profile is being fetched.
                _roomId = 0;
                Show(roomId);
            }
        }
        else
        {
            _roomId = 0;
        }
    }

    /// <summary>
    /// Switches to the info tab. Show calls it too, so every newly opened room starts on the info
    /// tab.
    /// </summary>
    public void InfoBtnOnClick()
    {
        InfoBtn.interactable = false;
        MembersBtn.interactable = true;
        InfoPanel.SetActive(true);
        MembersPanel.SetActive(false);
    }

    public void MembersBtnOnClick()
    {
        InfoBtn.interactable = true;
        MembersBtn.interactable = false;
        InfoPanel.SetActive(false);
        MembersPanel.SetActive(true);
        // The member list is rebuilt each time the tab opens, so it picks up online state and role
        // changes made since the last view.
        DisplayMembers();
    }

    /// <summary>
    /// Acts as a toggle. The first click fills the edit form from the stored profile and swaps
    /// panels; a click while the form is open validates the form and saves it.
    /// </summary>
    public void InfoEditBtnOnClick()
    {
        if (InfoEditPanel.activeSelf)
        {
            string name = NameInput.text.Trim();
            // An empty or non-numeric spawn field counts as 2, the smallest limit that lets anyone
            // spawn.
            int spawnLimit = int.TryParse(SpawnInput.text, out int typed) ? typed : 2;
            // Names must be 3 to 50 characters after trimming; "ab " trims to 2 characters and is
            // rejected.
            if (name.Length < 3 || name.Length > 50)
            {
                ErrorInfoTxt.text = Translation.Get("RoomNameError");
            }
            else if (AnyoneTgl.isOn && !string.IsNullOrEmpty(SpawnInput.text) && spawnLimit < 3)
            {
                ErrorInfoTxt.text = Translation.Get("RoomSpawnLimitError");
            }
            else
            {
                // Disabled so a second save cannot be sent while this request is in progress; only
                // the failure path enables it again.
                InfoSaveBtn.interactable = false;
                AccessType access = FreeTgl.isOn ? AccessType.FreeForall : FriendsTgl.isOn ? AccessType.FriendsOnly : AccessType.ApprovedOnly;
                // The toggles take precedence over the typed value. Example: NoSpawn gives 0,
                // AdminOnly gives 1, and Anyone with "5" gives 5, while Anyone with an empty field
                // gives 2.
                spawnLimit = NoSpawnTgl.isOn ? 0 : AdminOnlyTgl.isOn ? 1 : spawnLimit > 2 ? spawnLimit : 2;
                int voip = VoipDisableTgl.isOn ? 0 : VoipAdminOnlyTgl.isOn ? 1 : 2;
                AppBootstrap.SetRoomInfo(_roomId, name, DescriptionInput.text, (int)access, spawnLimit, voip, (response) =>
                {
                    if (response.Code == 0)
                    {
                        InfoSaveBtn.interactable = true;
                        ErrorInfoTxt.text = Translation.Get("RoomEditError");
                    }
                    else
                    {
                        // On success the whole active scene is reloaded rather than this window
                        // being updated in place.
                        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                    }
                });
            }
        }
        else
        {
            // Enter edit mode: every toggle group is cleared and then exactly one option is set
            // from the profile, so the form never starts with two options on.
            ErrorInfoTxt.text = "";
            NameInput.text = _profile.Name;
            DescriptionInput.text = _profile.Description;
            FreeTgl.isOn = false;
            FriendsTgl.isOn = false;
            ApprovedTgl.isOn = false;
            if (_profile.Acess == AccessType.FriendsOnly)
            {
                FriendsTgl.isOn = true;
            }
            else if (_profile.Acess == AccessType.ApprovedOnly)
            {
                ApprovedTgl.isOn = true;
            }
            else
            {
                FreeTgl.isOn = true;
            }
            NoSpawnTgl.isOn = false;
            AdminOnlyTgl.isOn = false;
            AnyoneTgl.isOn = false;
            if (_profile.SpawnLimit == 0)
            {
                NoSpawnTgl.isOn = true;
            }
            else if (_profile.SpawnLimit == 1)
            {
                AdminOnlyTgl.isOn = true;
            }
            else
            {
                AnyoneTgl.isOn = true;
            }
            // The spawn field only shows limits above 2; limits of 0, 1 and 2 are shown by the
            // toggles alone.
            SpawnInput.text = _profile.SpawnLimit > 2 ? _profile.SpawnLimit.ToString() : "";
            VoipDisableTgl.isOn = false;
            VoipAdminOnlyTgl.isOn = false;
            VoipAnyoneTgl.isOn = false;
            if (_profile.Voip == 0)
            {
                VoipDisableTgl.isOn = true;
            }
            else if (_profile.Voip == 1)
            {
                VoipAdminOnlyTgl.isOn = true;
            }
            else
            {
                VoipAnyoneTgl.isOn = true;
            }
            InfoEditPanel.SetActive(true);
            InfoStaticPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Typing any spawn limit selects the "anyone" option, because the typed limit only applies to
    /// that option.
    /// </summary>
    public void SpawnInputOnChange()
    {
        if (!string.IsNullOrEmpty(SpawnInput.text))
        {
            AnyoneTgl.isOn = true;
        }
    }

    /// <summary>
    /// Sends a membership request for the local avatar. The button stays disabled after a
    /// successful request and is enabled again only on failure.
    /// </summary>
    public void ApplyBtnOnClick()
    {
        ApplyBtn.interactable = false;
        AppBootstrap.SetRoomMemberRole(_roomId, (int)Session.AvatarID, MemberRole.Request, (response) =>
        {
            if (response.Code == 1)
            {
                DisplayMembers();
                // Every owner and admin in the stored profile gets a notification carrying the
                // room id, so they can answer the request.
                foreach (MemberData admin in _profile.Members)
                {
                    if (admin.Role == MemberRole.Owner || admin.Role == MemberRole.Admin)
                    {
                        NetworkClient.SendNotification(((uint)admin.ID), NotificationMsgType.RoomAccessRequest, Translation.Get("RoomAccessRequest", new string[] { Session.UserName, _profile.Name }), _profile.RoomId.ToString());
                    }
                }
            }
            else
            {
                HintManager.AddNotice(Translation.Get("GeneralError"), response.Message, Constants.NoticeType.Warning);
                ApplyBtn.interactable = true;
            }
        });
    }

    public void EnterBtnOnClick()
    {
        if (_roomId > 0)
        {
            Hide();
            // The window closes before the room is entered.
            WorldManager.EnterRoom(_roomId, 0, false);
        }
    }

    public void LikeBtnOnClick()
    {
        // Hidden at once, so the room can be liked only once per opening of the window.
        LikeBtn.gameObject.SetActive(false);
        if (_roomId > 0)
        {
            AppBootstrap.AddRoomLikes((response) =>
            {
                if (response.Code != 0)
                {
                    HintManager.AddNotice(Translation.Get("RoomLiked"), Translation.Get("RoomLikedInfo"), Constants.NoticeType.Info);
                }
                else
                {
                    HintManager.AddNotice(Translation.Get("RoomLiked"), response.Message, Constants.NoticeType.Info);
                }
            }, _roomId);
        }
    }

    public void MarkBtnOnClick()
    {
        // Hidden at once, like the Like button, so the bookmark is created only once per opening.
        MarkBtn.gameObject.SetActive(false);
        InventoryBookmark.CreateBookmark();
    }

    /// <summary>
    /// Rebuilds the member tab from _profile.Members. The list is read in order with one shared
    /// cursor i: members with a positive role first, then requests, then blocked members. Each loop
    /// stops where the next group begins, so the list must stay in that order. The shared index
    /// counts the rows used across all sections.
    /// </summary>
    public void DisplayMembers()
    {
        if (_profile == null || _profile.Members == null)
        {
            return;
        }
        int index, online, total, i;
        total = index = i = 0;
        MembersTitle.gameObject.SetActive(true);
        RequestsTitle.gameObject.SetActive(false);
        BlacklistTitle.gameObject.SetActive(false);
        // A room whose access value is zero gets no member sections; only the unused rows are
        // hidden at the end.
        if (_profile.Acess != 0)
        {
            online = 0;
            bool isOnline = false;
            for (; i < _profile.Members.Count; i++)
            {
                MemberData member = _profile.Members[i];
                if (member.ID > 0)
                {
                    // For free-for-all rooms only roles above zero count as members. Other rooms
                    // also include role zero, and stop at the first negative role.
                    if (_profile.Acess == AccessType.FreeForall && (int)member.Role <= 0 || _profile.Acess != AccessType.FreeForall && (int)member.Role <= -1)
                    {
                        break;
                    }
                    isOnline = NetworkClient.IsOnline((uint)member.ID);
                    online += isOnline ? 1 : 0;
                    total++;

                    // Closed categories are still counted for the title, but no rows are used for
                    // them.
                    if (MembersTitle.IsOpened)
                    {
                        if (index < _memberItemList.Count)
                        {
                            _memberItemList[index].Init(_roomId, ref member, _playerRole, isOnline);
                            _memberItemList[index].transform.SetAsLastSibling();
                        }
                        else
                        {
                            InitMember(member, isOnline);
                        }
                        index++;
                    }
                }
            }
            string title = Translation.Get("RoomAdminsTitle");

            if (_profile.Acess == AccessType.FreeForall)
            {
                // Avatars present in the current room also count as members, but only while the
                // player is in that room.
                if (_roomId == WorldManager.GetCurrentRoomId() && WorldManager.avatarComponents != null)
                {
                    if (WorldManager.avatarComponents.Count > 0)
                    {
                        foreach (KeyValuePair<uint, AvatarComponentBaseInternal> avatar in WorldManager.avatarComponents)
                        {
                            MemberData member = FindMember((int)avatar.Key);
                            if (member == null)
                            {
                                member = new MemberData();
                                member.ID = (int)avatar.Key;
                                member.Name = avatar.Value.Username;
                                member.Role = MemberRole.Normal; 
                                // New entries are inserted at the cursor and the cursor is moved
                                // past them. The request and blocked sections still start at the
                                // right place, and later calls find these entries through
                                // FindMember instead of adding them twice.
                                _profile.Members.Insert(i, member);
                                i++;
                            }
                            else if ((int)member.Role != (int)MemberRole.Normal)
                            {
                                // Avatars who already hold a member role other than Normal were
                                // counted in the first loop and are skipped here.
                                continue;
                            }
                            isOnline = NetworkClient.IsOnline((uint)member.ID);
                            online += isOnline ? 1 : 0;
                            total++;

                            if (MembersTitle.IsOpened)
                            {
                                if (index < _memberItemList.Count)
                                {
                                    _memberItemList[index].Init(_roomId, ref member, _playerRole, isOnline);
                                    _memberItemList[index].transform.SetAsLastSibling();
                                }
                                else
                                {
                                    InitMember(member, isOnline);
                                }
                                index++;
                            }
                        }
                        // The online count is shown only when the avatar table has entries;
                        // otherwise the title stays the admins-only text.
                        title = Translation.Get("RoomMembersTitle") + " " + Translation.Get("RoomOnline", new string[] { online.ToString(), total.ToString() });
                    }
                }
            }
            else if (_profile.Acess == AccessType.FriendsOnly)
            {
                // Only the owner sees friends listed as members. Each friend not already in the
                // list is added as Normal and counted.
                if (_playerRole == MemberRole.Owner)
                {
                    if (Session.FriendList != null)
                    {
                        foreach (Friend friend in Session.FriendList.Friends)
                        {
                            MemberData member = FindMember(friend.ID);
                            if (member == null)
                            {
                                member = new MemberData();
                                member.ID = friend.ID;
                                member.Name = friend.Name;
                                member.PictureURL = friend.PictureURL;
                                member.Role = MemberRole.Normal;
                                _profile.Members.Insert(i, member);
                                i++;

                                isOnline = NetworkClient.IsOnline((uint)member.ID);
                                online += isOnline ? 1 : 0;
                                total++;

                                if (MembersTitle.IsOpened)
                                {
                                    if (index < _memberItemList.Count)
                                    {
                                        _memberItemList[index].Init(_roomId, ref member, _playerRole, isOnline);
                                        _memberItemList[index].transform.SetAsLastSibling();
                                    }
                                    else
                                    {
                                        InitMember(member, isOnline);
                                    }
                                    index++;
                                }
                            }
                        }
                    }
                    title = Translation.Get("RoomMembersTitle") + " " + Translation.Get("RoomOnline", new string[] { online.ToString(), total.ToString() });
                }
            }
            else
            {
                title = Translation.Get("RoomMembersTitle") + " " + Translation.Get("RoomOnline", new string[] { online.ToString(), total.ToString() });
            }
            MembersTitle.SetName(title);

            // Only owners and admins see requests and the blacklist. Each title is moved last
            // among its siblings before its rows so the rows follow it in the grid.
            if (_playerRole == MemberRole.Owner || _playerRole == MemberRole.Admin)
            {
                int requests = 0;
                if (_profile.Acess != AccessType.FreeForall)
                {
                    RequestsTitle.gameObject.SetActive(true);
                    RequestsTitle.transform.SetAsLastSibling();
                    isOnline = false;
                    // show requests
                    for (; i < _profile.Members.Count; i++)
                    {
                        MemberData member = _profile.Members[i];
                        if (member.ID > 0 && (int)member.Role <= -1)
                        {
                            // A Blocked role ends the request section and leaves the cursor on the
                            // first blocked entry for the next loop.
                            if (member.Role == MemberRole.Blocked)
                            {
                                break;
                            }
                            isOnline = NetworkClient.IsOnline((uint)member.ID);
                            if (RequestsTitle.IsOpened)
                            {
                                if (index < _memberItemList.Count)
                                {
                                    _memberItemList[index].Init(_roomId, ref member, _playerRole, isOnline);
                                    _memberItemList[index].transform.SetAsLastSibling();
                                }
                                else
                                {
                                    InitMember(member, isOnline);
                                }
                                index++;
                            }
                            requests++;
                        }
                    }
                    RequestsTitle.SetName(Translation.Get("RoomRequestTitle", new string[] { requests.ToString() }));
                }

                // The counter is reused, now for blocked members.
                requests = 0;
                // show blocked
                BlacklistTitle.gameObject.SetActive(true);
                BlacklistTitle.transform.SetAsLastSibling();
                isOnline = false;
                for (; i < _profile.Members.Count; i++)
                {
                    MemberData member = _profile.Members[i];
                    if (member.ID > 0 && (int)member.Role <= -2)
                    {
                        if (BlacklistTitle.IsOpened)
                        {
                            if (index < _memberItemList.Count)
                            {
                                _memberItemList[index].Init(_roomId, ref member, _playerRole, isOnline);
                                _memberItemList[index].transform.SetAsLastSibling();
                            }
                            else
                            {
                                InitMember(member, isOnline);
                            }
                            index++;
                        }
                        requests++;
                    }
                }
                BlacklistTitle.SetName(Translation.Get("RoomBlacklistTitle", new string[] { requests.ToString() }));
            }
        }

        // Calculate height to show items.
        float size = ((ContentGridGroup.cellSize.y + ContentGridGroup.spacing.y) * (index + 3));
        ContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
        // Disable non used items.
        while (index < _memberItemList.Count)
        {
            _memberItemList[index].gameObject.SetActive(false);
            index++;
        }
    }

    /// <summary>
    /// Rebuilds the admin strip and sets _playerRole from the entry whose ID matches the local
    /// avatar; an owner or admin also gets the edit button.
    /// </summary>
    public void DisplayAdmins()
    {
        for (int i = 0; i < _adminList.Count; i++)
        {
            _adminList[i].Dispose();
        }
        _adminList.Clear();
        int firstOwnerID = 0;
        foreach (MemberData member in _profile.Members)
        {
            if (member.Role == MemberRole.Owner || member.Role == MemberRole.Admin)
            {
                InitMember(member, false, true);
                // Remembers the first owner found, for the friends-only access check below.
                if (firstOwnerID == 0 && member.Role == MemberRole.Owner)
                {
                    firstOwnerID = member.ID;
                }
            }
            if (member.ID == (long)Session.AvatarID)
            {
                _playerRole = member.Role;
                if (_playerRole == MemberRole.Owner || _playerRole == MemberRole.Admin)
                {
                    InfoEditBtn.gameObject.SetActive(true);
                }
            }
        } // show buttons based on Role
        // A player who is not in the list still counts as Normal in free-for-all rooms, and in
        // friends-only rooms where they are a friend of the first owner.
        if (_playerRole == MemberRole.Invalid)
        {
            if (_profile.Acess == AccessType.FreeForall || _profile.Acess == AccessType.FriendsOnly && Session.HasFriend(firstOwnerID))
            {
                _playerRole = MemberRole.Normal;
            }
        }

        // Shows one set of buttons at most. Inside the room: Like and Bookmark. Outside a
        // restricted room with no role: Apply. Otherwise Enter, unless the player is blocked or
        // has a request pending.
        if (_profile.Acess != 0)
        {
            if (_profile.RoomId == WorldManager.GetCurrentRoomId())
            {
                LikeBtn.gameObject.SetActive(true);
                MarkBtn.gameObject.SetActive(true);
            }
            else if (_profile.Acess != AccessType.FreeForall && _playerRole == MemberRole.Invalid)
            {
                ApplyBtn.gameObject.SetActive(true);
            }
            else if (_playerRole != MemberRole.Blocked && _playerRole != MemberRole.Request)
            {
                EnterBtn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Asks for confirmation before the server call. The member is removed from the stored list and
    /// the tab redrawn only when the server answers with code 1.
    /// </summary>
    public void DeleteMember(MemberData member)
    {
        ConfirmWinBaseInternal.Instance.Show(delegate () 
        {
            AppBootstrap.RemoveRoomMemberRole(_roomId, member.ID, (response) =>
            {
                if (response.Code == 1)
                {
                    _profile.Members.Remove(member);
                    DisplayMembers();
                }
                else
                {
                    HintManager.AddNotice(Translation.Get("GeneralError"), response.Message, Constants.NoticeType.Warning);
                }
            });
        }, null, "", Translation.Get("GeneralDeleteConfirm"));
    }

    void Awake()
    {
        // Captured before any Show replaces the texture, so it keeps the image set in the scene.
        _defaultHeadImg = HeadImg.texture;
        _adminList = new List<MemberItemBaseInternal>();
        _memberItemList = new List<MemberItemBaseInternal>();

        // The template stays hidden, and InitMember clones it into the same parent.
        OriginalAdminObj.gameObject.SetActive(false);
        InfoEditBtnTxt.text = Translation.Get("ButtonEdit");
        InfoSaveBtnTxt.text = Translation.Get("ButtonSave");
    }

    /// <summary>
    /// Clones the admin template or the member template into the template's own parent. The new row
    /// goes to the admin list or to the member pool; a clone without a MemberItemBaseInternal
    /// component is not added to either.
    /// </summary>
    void InitMember(MemberData member, bool isOnline, bool simple = false)
    {
        if (member != null)
        {
            GameObject template = simple ? OriginalAdminObj : OriginalMemberObj;
            GameObject obj = Instantiate(template);
            obj.transform.SetParent(template.transform.parent, false);
            MemberItemBaseInternal item = obj.GetComponent<MemberItemBaseInternal>();
            if (item != null)
            {
                item.Init(_roomId, ref member, _playerRole, isOnline, simple);
                if (simple)
                {
                    _adminList.Add(item);
                }
                else
                {
                    _memberItemList.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Linear search by id that returns the first match, or null when no member has that id.
    /// </summary>
    MemberData FindMember(int id)
    {
        MemberData member = null;
        for (int i = 0; i < _profile.Members.Count; i++)
        {
            if (id == _profile.Members[i].ID)
            {
                member = _profile.Members[i];
                break;
            }
        }
        return member;
    }
}
