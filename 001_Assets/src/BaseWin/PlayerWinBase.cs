/*
 * Drives the player profile window, which has a compact mini panel and a full normal panel that
 * share the per-player state in _playerId and _isSelf. Show picks the panel, clears and refetches
 * the profile text only when the player changes, and sets which action buttons are shown or
 * clickable based on whether the profile is the user's own and whether that player is a friend.
 * The button handlers send friend, chat, mail, teleport, abuse, ignore and social-item requests. A
 * purchase goes through a SocialItemRequest whose callback re-enables the button, deducts balances
 * and raises the shown counter. The Info, Album, Goals and Wall tabs share EnableAllTabs, which
 * resets them before one tab is marked active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using App;

#pragma warning disable 109

[AddComponentMenu("")]
public partial class PlayerWinBaseInternal : MonoBehaviour
{
    #region Object Links
    public Image BackgroundImg;

    /// <summary>
    /// The Mini* fields mirror their normal-panel counterparts. Most writes assign both in one
    /// chained statement so the two panels show the same values.
    /// </summary>
    public GameObject MiniPanelObj;
    public Text MiniSocialGoldTxt;
    public Text MiniSocialSilverTxt;
    public Text MiniSocialFlowerTxt;
    public Text MiniNameTxt;
    public Text MiniGenderTxt;
    public Text MiniTitleTxt;
    public Text MiniSinceTxt;
    public Text MiniFromTxt;
    public SWButtonBaseInternal MiniSocialGoldAddBtn;
    public SWButtonBaseInternal MiniSocialSilverAddBtn;
    public SWButtonBaseInternal MiniSocialFlowerAddBtn;

    public GameObject NormalPanelObj;
    public RawImage HeadImg;
    public Text UserNameTxt;
    public Text SocialGoldTxt;
    public Text SocialSilverTxt;
    public Text SocialFlowerTxt;

    public SWButtonBaseInternal MailBtn;
    public SWButtonBaseInternal FriendAddBtn;
    public SWButtonBaseInternal FriendRemoveBtn;
    public SWButtonBaseInternal ChatBtn;
    public SWButtonBaseInternal HomeBtn;
    public SWButtonBaseInternal TeleportBtn;
    public SWButtonBaseInternal AbuseBtn;
    public SWButtonBaseInternal BanBtn;
    public SWButtonBaseInternal SocialGoldAddBtn;
    public SWButtonBaseInternal SocialSilverAddBtn;
    public SWButtonBaseInternal SocialFlowerAddBtn;

    public Text NameLabelTxt;
    public Text NameTxt;
    public Text GenderTxt;
    public Text TitleLabelTxt;
    public Text TitleTxt;
    public Text SinceTxt;
    public Text FromLabelTxt;
    public Text FromTxt;
    public Text AboutTxt;
    public Text InterestsTxt;
    public SWDropDownListBaseInternal TitleDropDown;
    public InputField NameInput;
    public Toggle MaleTgl;
    public Toggle FemaleTgl;
    public InputField CityInput;
    public SWDropDownListBaseInternal CountryDropDown;
    public InputField AboutInput;
    public InputField InterestsInput;
    public Text ErrorInfoTxt;

    public Button InfoBtn;
    public Button AlbumBtn;
    public Button GoalsBtn;
    public Button WallBtn;
    public GameObject InfoPanel;
    public Button InfoEditBtn;
    public Text InfoEditBtnTxt;
    public GameObject InfoEditPanelObj;
    public GameObject InfoStaticPanelObj;

    public AlbumPanelBaseInternal AlbumPanel;
    public GoalsPanelBaseInternal GoalsPanel;
    #endregion

    /// <summary>
    /// Stays zero until Show accepts an id. A changed id triggers the reset and reload of every
    /// profile label.
    /// </summary>
    private uint _playerId;
    private bool _isSelf;
    /// <summary>
    /// Reads the shown label, so it is empty until the GetUserInfo callback fills it.
    /// </summary>
    private string UserName { get { return UserNameTxt.text; } }
    /// <summary>
    /// Captured in Awake from the texture assigned in the scene, and put back whenever a profile
    /// has no image URL.
    /// </summary>
    private Texture _defaultHeadImg;

    public bool IsSelf { get { return _isSelf; } }
    public uint PlayerId { get { return _playerId; } }

    /// <summary>
    /// Only the user's own profile opens the photo window. Hide goes through CloseBtnOnClick, so it
    /// may collapse the window to the mini panel rather than close it.
    /// </summary>
    public void ProfileImageBtnOnClick()
    {
        if (_playerId == Session.AvatarID)
        {
            this.Hide();
            UIManager.PhotoWin.Show();
        }
    }

    #region Send Social item event

    /// <summary>
    /// Selects which button of each mini/normal pair a social-item click disables; that same button
    /// is the one HandleBuyResponse later re-enables.
    /// </summary>
    private bool _isMiniPanel = false;

    public void SocialGoldAddBtnOnClick()
    {
        SWButtonBaseInternal sButton = _isMiniPanel ? MiniSocialGoldAddBtn : SocialGoldAddBtn;
        // Disabled to stop repeat purchases while the request is pending; HandleBuyResponse turns
        // it back on when the answer arrives.
        sButton.interactable = false;

        // Gold passes 0 mios and a credits cost, while silver and flower pass a mios cost and 0
        // credits. HandleBuyResponse deducts these amounts from the session balances.
        GiveSocialItem(Constants.Type.SocialGold, Translation.Get("GeneralSocialGold"), sButton, 0, Constants.socialGoldMIOSCost);
    }

    public void SocialSilverAddBtnOnClick()
    {
        SWButtonBaseInternal sButton = _isMiniPanel ? MiniSocialSilverAddBtn : SocialSilverAddBtn;
        sButton.interactable = false;

        GiveSocialItem(Constants.Type.SocialSilver, Translation.Get("GeneralSocialSilver"), sButton, Constants.socialSilverMIOSCost, 0);
    }

    public void SocialFlowerAddBtnClick()
    {
        SWButtonBaseInternal sButton = _isMiniPanel ? MiniSocialFlowerAddBtn : SocialFlowerAddBtn;
        sButton.interactable = false;

        GiveSocialItem(Constants.Type.SocialFlower, Translation.Get("GeneralSocialFlower"), sButton, Constants.socialFlowerMIOSCost, 0);
    }

    /// <summary>
    /// Guests get a registration prompt and no purchase is sent. For other users, the request
    /// object carries the button, item name and costs into the asynchronous callback, so the
    /// callback never reads _isMiniPanel or other window fields that may have changed in the
    /// meantime.
    /// </summary>
    private void GiveSocialItem (Constants.Type type, string itemName, SWButtonBaseInternal button, int mios, int credits = 0)
    {
        SocialItemRequest request = new SocialItemRequest();
        request.Owner = this;
        request.ItemType = type;
        request.TargetButton = button;
        request.ItemName = itemName;
        request.MiosAmount = mios;
        request.CreditsAmount = credits;
        if (Session.IsGuest)
        {
            ConfirmWinBaseInternal.Instance.Show(PlatformChecks.GotoAppStore, null, "", Translation.Get("ConfirmRegister"), Translation.Get("ButtonRegisterNow"), Translation.Get("ButtonNotNow"));
            return;
        }
        LoadingWinBaseInternal.Instance.Show();
        // The loading overlay shown just above is hidden again in HandleBuyResponse.
        AppBootstrap.BuySocialItem(_playerId, (int)request.ItemType, request.HandleBuyResponse);
    }

    /// <summary>
    /// Parses the full-panel label, adds addedNumber and writes the sum to both labels: "7" with
    /// the default 1 gives "8" on both panels. int.Parse throws on an empty label, such as the one
    /// Show writes before GetUserInfo answers. A type outside the three cases changes nothing.
    /// </summary>
    private void UpdateSocialItemNumber(Constants.Type type, int addedNumber = 1)
    {
        string newValue;
        switch (type)
        {
            case Constants.Type.SocialGold:
                MiniSocialGoldTxt.text = SocialGoldTxt.text = newValue = ((int.Parse(SocialGoldTxt.text)) + addedNumber).ToString();
                break;

            case Constants.Type.SocialSilver:
                MiniSocialSilverTxt.text = SocialSilverTxt.text = newValue = ((int.Parse(SocialSilverTxt.text)) + addedNumber).ToString();
                break;

            case Constants.Type.SocialFlower:
                MiniSocialFlowerTxt.text = SocialFlowerTxt.text = newValue = ((int.Parse(SocialFlowerTxt.text)) + addedNumber).ToString();
                break;
        }
    }
    #endregion

    #region Friend Add and Remove Event

    public void FriendAddBtnOnClick()
    {
        if (Session.IsGuest)
        {
            ConfirmWinBaseInternal.Instance.Show(PlatformChecks.GotoAppStore, null, "", Translation.Get("ConfirmRegister"), Translation.Get("ButtonRegisterNow"), Translation.Get("ButtonNotNow"));
            return;
        }
        FriendAddBtn.interactable = false;
        // The callback treats Code 0 as failure and shows the server message. Any other code
        // counts as success and sends the target player a friend-request notification naming the
        // current user.
        AppBootstrap.RequestFriend(_playerId, "I'd like to add you as a friend", (response) => {
            if (response.Code == 0)
            {
                InfoWinBaseInternal.Show(response.Message, "", "", null);
            }
            else
            {
                NotificationManager.SendNotification(_playerId, NotificationMsgType.FriendRequested, Translation.Get("FriendRequestDesc", new string[] { Session.UserName }), "");
            }
        });
    }

    public void FriendRemoveBtnOnClick()
    {
        FriendRemoveBtn.interactable = false;
        // Uses the same convention, with Code 0 as failure. On success the target is notified and
        // the friend list is reloaded; Show reads that list through IsAvatarFriend to choose
        // between the add and remove buttons.
        AppBootstrap.RemoveFriend(_playerId, (response) => {
            if (response.Code == 0)
            {
                InfoWinBaseInternal.Show(response.Message, "", "", null);
            }
            else
            {
                NotificationManager.SendNotification(_playerId, NotificationMsgType.FriendRemoved, "", "");
                Session.LoadFriendList(null);
            }
        });
    }
    #endregion

    #region Chat Event

    public void ChatBtnOnClick()
    {
        // Rejects an unset id (0) and the user's own id; MailBtnOnClick and AbuseBtnOnClick apply
        // the same check.
        if (_playerId > 0 && _playerId != Session.AvatarID)
        {
            UIManager.MainUI.ChatWin.InitChat(new ChatChannel(ChannelType.User, UserName, _playerId));
        }
    }
    #endregion

    #region Home Event
    public void HomeBtnOnClick()
    {
        UIManager.UserRoomsWin.Show(_playerId, UserNameTxt.text);
    }
    #endregion

    #region Teleport Event

    public void TeleportBtnOnClick()
    {
        // Teleports work only between friends. The target position is the own avatar's position in
        // the current scene, shifted by 0.5 on x, with y and z unchanged.
        if (Session.IsAvatarFriend(_playerId))
        {
            Vector3 temp = WorldManager.GetSelfAvatar().transform.position;
            FriendIdRegistry.SendTeleport(_playerId, WorldManager.GetSceneId(), temp.x + 0.5f, WorldManager.GetSelfAvatar().transform.position.y, WorldManager.GetSelfAvatar().transform.position.z);
        }
        else
        {
            HintManager.SendNotice("You must be friends first", "You can only send teleports to your friends", Constants.NoticeType.Warning);
        }
    }

    #endregion

    #region Abuse Event
    public void AbuseBtnOnClick()
    {
        if (_playerId > 0 && _playerId != Session.AvatarID)
        {
            UIManager.AbuseWin.Show(_playerId, UserNameTxt.text, null);
        }
    }
    #endregion

    #region Ban Event
    public void BanBtnOnClick()
    {
        // Toggles the ignore state. The tooltip then offers the opposite action, matching the
        // tooltip that Show sets from IsUserIgnored.
        if (FriendIdRegistry.IsUserIgnored(_playerId))
        {
            FriendIdRegistry.RemoveIgnoredUser(_playerId);
            BanBtn.ToolTipText = Translation.Get("TooltipIgnore");
            HintManager.SendNotice(Translation.Get("ProfileUnIgnoreUserTitle"),
                        Translation.Get("ProfileUnIgnoreUserContent", new string[] { UserNameTxt.text }),
                        Constants.NoticeType.Info);
        }
        else
        {
            FriendIdRegistry.AddIgnoredUser(_playerId);
            BanBtn.ToolTipText = Translation.Get("TooltipUnIgnore");
            HintManager.SendNotice(Translation.Get("ProfileIgnoreUserTitle"),
                        Translation.Get("ProfileIgnoreUserContent", new string[] { UserNameTxt.text }),
                        Constants.NoticeType.Info);
        }
    }
    #endregion

    #region Mail Event
    public void MailBtnOnClick()
    {
        if(_playerId > 0 && _playerId != Session.AvatarID)
        {
            // The mail window takes an int, so the uint id is cast.
            UIManager.MailWin.ShowSendMail((int)_playerId);
        }
    }
    #endregion

    #region Info/Goals/Wall tag event

    /// <summary>
    /// EnableAllTabs first makes every tab clickable and hides every panel. This tab is then moved
    /// to the end of its siblings so it draws on top, and made non-clickable to mark it as active.
    /// </summary>
    public void InfoBtnOnClick()
    {
        EnableAllTabs();

        InfoBtn.transform.SetAsLastSibling();
        InfoBtn.interactable = false;
        InfoPanel.SetActive(true);
    }

    public void InfoEditBtnOnClick ()
    {
        // One button both enters edit mode and commits it; which one happens depends on whether
        // the edit panel is active.
        if (InfoEditPanelObj.activeSelf)
        {
            InfoEditBtn.interactable = false;
            // Gender is sent as "M" or "F", read from the male toggle alone.
            string genderValue = MaleTgl.isOn ? "M" : "F";
            AppBootstrap.SendUpdatingProfileRequest((response) => {
                InfoEditBtn.interactable = true;
                // Here Code 1 means success, while the friend and purchase callbacks treat 0 as
                // failure. On success the typed values are copied into the static and mini labels.
                // An empty name falls back to the own avatar's username, and the comma between
                // city and country appears only when both are non-empty.
                if (response.Code == 1)
                {
                    MiniNameTxt.text = NameTxt.text = string.IsNullOrEmpty(NameInput.text) ? WorldManager.GetSelfAvatar().Username : NameInput.text;
                    MiniFromTxt.text = FromTxt.text = CityInput.text + (!string.IsNullOrEmpty(CityInput.text) && !string.IsNullOrEmpty(CountryDropDown.SelectedContent) ? ", " : "") + CountryDropDown.SelectedContent;
                    MiniGenderTxt.text = GenderTxt.text = Translation.Get("ProfileGender") + " " + (MaleTgl.isOn ? "Male" : "Female");
                    AboutTxt.text = AboutInput.text;
                    InterestsTxt.text = InterestsInput.text;
                    MiniTitleTxt.text = TitleTxt.text = TitleDropDown.SelectedContent;

                    InfoEditPanelObj.SetActive(false);
                    InfoStaticPanelObj.SetActive(true);
                    InfoEditBtnTxt.text = Translation.Get("ButtonEdit");
                }
                else
                {
                    // On failure the edit panel stays open with its inputs intact, so the user can
                    // correct them and press Save again.
                    ErrorInfoTxt.text = response.Message;
                }
            }, TitleDropDown.SelectedContent, InterestsInput.text, AboutInput.text, NameInput.text, CityInput.text, CountryDropDown.SelectedId, genderValue);
        }
        else
        {
            // Entering edit mode first fills the inputs from the shown labels so they have content
            // at once. GetUserEditingProfile then overwrites them, including the dropdown options,
            // when the stored profile arrives.
            InfoEditBtnTxt.text = Translation.Get("ButtonSave");
            ErrorInfoTxt.text = "";
            NameInput.text = NameTxt.text;
            AboutInput.text = AboutTxt.text;
            InterestsInput.text = InterestsTxt.text;
            AppBootstrap.GetUserEditingProfile((profile) => {
                NameInput.text = profile.RealName;
                // Any gender value other than "M" selects female.
                if (profile.Gender == "M")
                {
                    MaleTgl.isOn = true;
                    FemaleTgl.isOn = false;
                }
                else
                {
                    FemaleTgl.isOn = true;
                    MaleTgl.isOn = false;
                }
                AboutInput.text = profile.About;
                InterestsInput.text = profile.Interests;
                TitleDropDown.Init(profile.AllTitles, profile.Title);
                CityInput.text = profile.City;
                // Builds id-to-name pairs for the country dropdown. Dictionary.Add throws if two
                // countries share an ID.
                Dictionary<int, string> countriesDictionary = new Dictionary<int, string>();
                for (int i = 0; i < profile.AllCountries.Length; ++i)
                {
                    countriesDictionary.Add(profile.AllCountries[i].ID, profile.AllCountries[i].Name);
                }
                CountryDropDown.Init(countriesDictionary, profile.Country);
            });

            InfoEditPanelObj.SetActive(true);
            InfoStaticPanelObj.SetActive(false);
        }
    }

    public void AlbumBtnOnClick()
    {
        EnableAllTabs();

        AlbumBtn.transform.SetAsLastSibling();
        AlbumBtn.interactable = false;
        // The album panel is activated before its Show is called with the current player id.
        AlbumPanel.gameObject.SetActive(true);
        AlbumPanel.Show(_playerId);
    }

    public void GoalsBtnOnClick()
    {
        EnableAllTabs();

        GoalsBtn.transform.SetAsLastSibling();
        GoalsBtn.interactable = false;
        // Unlike the album tab, the goals panel's GameObject is not activated here, although
        // EnableAllTabs has just deactivated it.
        GoalsPanel.Show(_playerId);
    }

    /// <summary>
    /// Only marks the Wall tab as active; no panel is shown, and EnableAllTabs has hidden the
    /// others.
    /// </summary>
    public void WallBtnOnClick()
    {
        EnableAllTabs();

        WallBtn.transform.SetAsLastSibling();
        WallBtn.interactable = false;
    }

    private void EnableAllTabs ()
    {
        InfoBtn.interactable = true;
        AlbumBtn.interactable = true;
        GoalsBtn.interactable = true;
        WallBtn.interactable = true;

        // A tab whose sibling index is above 5 is taken to be one that an earlier click moved
        // last, and it is sent back to the front. Each of the four tabs is checked in the same
        // way.
        if (InfoBtn.transform.GetSiblingIndex() > 5)
        {
            InfoBtn.transform.SetAsFirstSibling();
        }

        if (AlbumBtn.transform.GetSiblingIndex() > 5)
        {
            AlbumBtn.transform.SetAsFirstSibling();
        }

        if (GoalsBtn.transform.GetSiblingIndex() > 5)
        {
            GoalsBtn.transform.SetAsFirstSibling();
        }

        if (WallBtn.transform.GetSiblingIndex() > 5)
        {
            WallBtn.transform.SetAsFirstSibling();
        }

        InfoPanel.SetActive(false);
        AlbumPanel.gameObject.SetActive(false);
        GoalsPanel.gameObject.SetActive(false);
    }
    #endregion

    public void MiniCloseBtnOnClick()
    {
        this.gameObject.SetActive(false);
    }

    public void CloseBtnOnClick()
    {
        // Closes the window when it is in mini mode, when the avatar window is hidden, or when the
        // avatar window shows another player. Otherwise the full panel collapses to the mini panel
        // next to the still-open avatar window for the same player.
        if (_isMiniPanel || !UIManager.AvatarWin.gameObject.activeSelf || _playerId != UIManager.AvatarWin.AvatarID)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            ShowMiniPanel();
        }
    }

    public void MoreBtnOnClick()
    {
        ShowNormalPanel();
    }

    public void Show(uint playerId)
    {
        // Id 0 is ignored, and a guest opening their own profile gets the registration prompt
        // instead.
        if (playerId <= 0)
        {
            return;
        }

        if (playerId == Session.AvatarID && Session.IsGuest)
        {
            ConfirmWinBaseInternal.Instance.Show(PlatformChecks.GotoAppStore, null, "", Translation.Get("ConfirmRegister"), Translation.Get("ButtonRegisterNow"), Translation.Get("ButtonNotNow"));
            return;
        }

        AvatarComponentBaseInternal avatar = null;
        // Looks for the avatar among those loaded in the world; the null, Count and ContainsKey
        // checks keep an absent id from throwing.
        if (playerId == Session.AvatarID)
        {
            avatar = WorldManager.GetSelfAvatar();
        }
        else if (WorldManager.avatarComponents != null)
        {
            if (WorldManager.avatarComponents.Count > 0)
            {
                if (WorldManager.avatarComponents.ContainsKey(playerId))
                {
                    avatar = WorldManager.avatarComponents[playerId];
                }
            }
        }

        this.gameObject.SetActive(true);
        // The mini panel opens together with the avatar window only for an avatar present in the
        // world, and only when GetPlatformAppId returns false. Otherwise the full panel opens,
        // which also selects the Info tab.
        if (avatar != null && !PlatformChecks.GetPlatformAppId())
        {
            ShowMiniPanel();
            UIManager.AvatarWin.Show(avatar);
        }
        else
        {
            ShowNormalPanel();
        }

        // Labels are reset and refetched only when the player changes, so reopening the same
        // profile keeps its loaded text. Edit mode is left so the static info shows.
        if (_playerId != playerId)
        {
            InfoEditPanelObj.SetActive(false);
            InfoStaticPanelObj.SetActive(true);

            _playerId = playerId;
            _isSelf = Session.AvatarID == playerId;

            UserNameTxt.text = "";
            MiniSocialGoldTxt.text = SocialGoldTxt.text = "";
            MiniSocialSilverTxt.text = SocialSilverTxt.text = "";
            MiniSocialFlowerTxt.text = SocialFlowerTxt.text = "";
            MiniNameTxt.text = NameTxt.text = "";
            // The gender and since labels keep their translated prefixes so they read correctly
            // while the request is pending.
            MiniGenderTxt.text = GenderTxt.text = Translation.Get("ProfileGender") + " ";
            MiniTitleTxt.text = TitleTxt.text = "";
            MiniSinceTxt.text = SinceTxt.text = Translation.Get("ProfileSince") + " ";
            MiniFromTxt.text = FromTxt.text = "";
            AboutTxt.text = "";
            InterestsTxt.text = "";

            AppBootstrap.GetUserInfo((profile) =>
            {
                //Profile image
                if (string.IsNullOrEmpty(profile.ProfileImageURL))
                {
                    // A profile with no image URL falls back to the default texture, so a previous
                    // player's picture does not remain.
                    HeadImg.texture = _defaultHeadImg;
                }
                else
                {
                    AssetLoader.GetTextureFromUrl(profile.ProfileImageURL, (texture) => {
                        SetProfileImage(texture);
                    }, false, true, false);
                }

                UserNameTxt.text = profile.UserName;
                MiniSocialGoldTxt.text = SocialGoldTxt.text = profile.SocialGold.ToString();
                MiniSocialSilverTxt.text = SocialSilverTxt.text = profile.SocialSilver.ToString();
                MiniSocialFlowerTxt.text = SocialFlowerTxt.text = profile.SocialFlower.ToString();
                NameLabelTxt.text = Translation.Get("ProfileName");
                // Falls back to the user name when no real name is set.
                MiniNameTxt.text = NameTxt.text = string.IsNullOrEmpty(profile.RealName) ? profile.UserName : profile.RealName;
                MiniGenderTxt.text = GenderTxt.text = Translation.Get("ProfileGender") + " " + profile.Gender;
                TitleLabelTxt.text = Translation.Get("ProfileTitle");
                MiniTitleTxt.text = TitleTxt.text = profile.Title;
                MiniSinceTxt.text = SinceTxt.text = Translation.Get("ProfileSince") + " " + profile.Since;
                FromLabelTxt.text = Translation.Get("ProfileFrom");
                // The comma is added only when City is not exactly the empty string.
                MiniFromTxt.text = FromTxt.text = profile.City + (profile.City == "" ? "" : ", ") + profile.Country;
                AboutTxt.text = profile.About;
                InterestsTxt.text = profile.Interests;
            }, playerId);
        }

        // Runs on every Show, not only when the player changes, so the friend and ignore state
        // reflects later add, remove or ignore actions. On the user's own profile, the add-friend
        // button stays visible but disabled, remove is hidden, the other actions and social items
        // are disabled, mail is hidden and the edit button is shown.
        if (_isSelf)
        {
            FriendAddBtn.gameObject.SetActive(true);
            FriendAddBtn.interactable = false;
            FriendRemoveBtn.gameObject.SetActive(false);

            ChatBtn.interactable = false;
            TeleportBtn.interactable = false;
            AbuseBtn.interactable = false;
            BanBtn.interactable = false;

            MiniSocialGoldAddBtn.interactable = SocialGoldAddBtn.interactable = false;
            MiniSocialSilverAddBtn.interactable = SocialSilverAddBtn.interactable = false;
            MiniSocialFlowerAddBtn.interactable = SocialFlowerAddBtn.interactable = false;
            MailBtn.gameObject.SetActive(false);

            InfoEditBtn.gameObject.SetActive(true);
            InfoEditBtnTxt.text = Translation.Get("ButtonEdit");
        }
        else 
        {
            //Enable should be friend button
            if (Session.IsAvatarFriend(_playerId))
            {
                FriendAddBtn.gameObject.SetActive(false);
                FriendRemoveBtn.gameObject.SetActive(true);
                FriendRemoveBtn.interactable = true;
            }
            else
            {
                FriendAddBtn.gameObject.SetActive(true);
                FriendRemoveBtn.gameObject.SetActive(false);
                FriendAddBtn.interactable = true;
            }
            ChatBtn.interactable = true;
            TeleportBtn.interactable = true;
            AbuseBtn.interactable = true;
            BanBtn.interactable = true;

            MiniSocialGoldAddBtn.interactable = SocialGoldAddBtn.interactable = true;
            MiniSocialSilverAddBtn.interactable = SocialSilverAddBtn.interactable = true;
            MiniSocialFlowerAddBtn.interactable = SocialFlowerAddBtn.interactable = true;

            MailBtn.gameObject.SetActive(true);

            InfoEditBtn.gameObject.SetActive(false);

            if (FriendIdRegistry.IsUserIgnored(_playerId))
            {
                BanBtn.ToolTipText = Translation.Get("TooltipUnIgnore");
            }
            else
            {
                BanBtn.ToolTipText = Translation.Get("TooltipIgnore");
            }
        }
    }

    public void Hide()
    {
        CloseBtnOnClick();
    }

    /// <summary>
    /// Fits the texture to the rect height and stretches x to keep its aspect ratio: a 200x100
    /// texture in a 100x100 rect gives a factor of 100/100 = 1 and an x scale of 200*1/100 = 2,
    /// with y left at 1.
    /// </summary>
    public void SetProfileImage (Texture2D texture)
    {
        HeadImg.rectTransform.localScale = Vector3.one;
        float scaleFactor = HeadImg.rectTransform.rect.height / texture.height;
        HeadImg.rectTransform.localScale = new Vector3(texture.width * scaleFactor / HeadImg.rectTransform.rect.width, 1f, 1f);
		HeadImg.texture = texture;
    }

    private void ShowMiniPanel ()
    {
        _isMiniPanel = true;
		float scale = UIManager.Instance.CanvasScaler.scaleFactor;
		// Places the panel at the top right. Its centre sits half its scaled width from the right
		// edge and half its scaled height plus 55 scaled units below the top, with the canvas
		// scale factor turning rect units into screen pixels. For a 400x300 rect at scale 1 on a
		// 1920x1080 screen, the centre lands at (1720, 875).
		this.gameObject.transform.position = new Vector3(Screen.width - BackgroundImg.rectTransform.rect.width * scale / 2, Screen.height - BackgroundImg.rectTransform.rect.height * scale / 2 - 55 * scale);

        MiniPanelObj.SetActive(true);
        NormalPanelObj.SetActive(false);
    }

    private void ShowNormalPanel()
    {
        // The Info tab is selected each time the full panel opens.
        InfoBtnOnClick();
        _isMiniPanel = false;
        this.gameObject.transform.position = new Vector3(Screen.width / 2, Screen.height / 2);

        MiniPanelObj.SetActive(false);
        NormalPanelObj.SetActive(true);
    }

    private void Awake()
    {
        // Must run before any Show so the default head texture is captured before a profile image
        // replaces it.
        _defaultHeadImg = HeadImg.texture;

        MailBtn.ToolTipText = Translation.Get("TooltipMail");
        FriendAddBtn.ToolTipText = Translation.Get("TooltipFriendAdd");
        FriendRemoveBtn.ToolTipText = Translation.Get("TooltipFriendRemove");
        ChatBtn.ToolTipText = Translation.Get("TooltipChat");
        HomeBtn.ToolTipText = Translation.Get("TooltipHome");
        TeleportBtn.ToolTipText = Translation.Get("TooltipTeleport");
        AbuseBtn.ToolTipText = Translation.Get("TooltipAbuse");
        MiniSocialGoldAddBtn.ToolTipText = SocialGoldAddBtn.ToolTipText = Translation.Get("TooltipSocialGoldAdd");
        MiniSocialSilverAddBtn.ToolTipText = SocialSilverAddBtn.ToolTipText = Translation.Get("TooltipSocialSilverAdd");
        MiniSocialFlowerAddBtn.ToolTipText = SocialFlowerAddBtn.ToolTipText = Translation.Get("TooltipSocialFlowerAdd");
    }

    private sealed partial class SocialItemRequest
    {
        /// <summary>
        /// Kept so the callback can update the counters of the window that sent the purchase.
        /// </summary>
        public PlayerWinBaseInternal Owner;
        public Constants.Type ItemType;
        public SWButtonBaseInternal TargetButton;
        public string ItemName;
        public int MiosAmount;
        public int CreditsAmount;
    }

    private sealed partial class SocialItemRequest
    {
        /// <summary>
        /// Hides the loading overlay and re-enables the button whatever the outcome. Code 0 shows
        /// the message as an error and changes nothing. Any other code lowers the session silver
        /// and credits by the stored costs, raises the shown counter by one and refreshes the
        /// balance display.
        /// </summary>
        public void HandleBuyResponse(GenericResponse response)
        {
            LoadingWinBaseInternal.Instance.Hide();
            TargetButton.interactable = true;
            if (response.Code == 0)
            {
                HintManager.Show(ItemName, response.Message, Constants.NoticeType.Error);
                return;
            }
            Session.Silver -= MiosAmount;
            Session.Credits -= CreditsAmount;
            Owner.UpdateSocialItemNumber(ItemType);
            UIBaseInternal.RefreshBalance();
            HintManager.Show(ItemName, response.Message, Constants.NoticeType.Info);
        }
    }
}
