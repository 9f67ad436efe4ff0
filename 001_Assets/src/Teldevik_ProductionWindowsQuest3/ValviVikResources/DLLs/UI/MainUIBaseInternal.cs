/*
 * Drives the main in-world HUD. Show switches its sections on or off from its flags, then lets the
 * current grid's customization override them, so a grid can hide buttons that the flags would
 * show. Most button handlers toggle a window held by UIManager. The home button runs a server
 * round trip guarded by a pending flag. The profile picture is fetched by URL and scaled to keep
 * its aspect ratio. Camera animation and music stream choices persist in PlayerPrefs, and OnGUI
 * keeps the full-screen button in step with the screen mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using App;
using ValviVik.Teldevik;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class MainUIBaseInternal : MonoBehaviour
{
	//- Attribute(s)
	public ChatWinBaseInternal ChatWin;
	public TopRightPanelBaseInternal TopRightPanel;
	public HotBarBaseInternal HotBar;

	public GameObject MenuBarObj;
	public RawImage HeadImg;
	public Text HomeBtnTxt;

	//- Button(s)
	public SWButtonBaseInternal FriendsBtn;
	public SWButtonBaseInternal ExploreBtn;
	public SWButtonBaseInternal HomeBtn;
	public SWButtonBaseInternal QuestsBtn;
	public SWButtonBaseInternal InventoryBtn;
	public SWButtonBaseInternal OutfitBtn;
	public SWButtonBaseInternal ShopBtn;
	public SWButtonBaseInternal AuctionBtn;
	public SWButtonBaseInternal PetsBtn;
	public SWButtonBaseInternal VoiceChatBtn;
	public SWButtonBaseInternal MusicStreamBtn;
	public SWButtonBaseInternal HelpBtn;
	public SWButtonBaseInternal SettingBtn;

	public GameObject UpgradeAccountObj;

	public GameObject AnimateCameraObj;
	public Toggle AnimateCameralTgl;

	public GameObject MusicStreamOnObj;
	public bool IsMusicStreamOn;

	public SWFullScreenButtonBaseInternal FullScreenBtn;
	public Text FullScreenBtnTxt;


	/// <summary>
	/// True while a home request is pending. Each callback branch of HomeBtnOnClick clears it
	/// again; the non-guest branch clears it only when the second request returns.
	/// </summary>
	private bool _teleportToRoom = false;
	/// <summary>
	/// Set only after a fetch succeeds, so it names the image currently shown.
	/// </summary>
	private string _profileImageURL;


	//- Method(s) -
	public void Init()
	{
		VoiceChatBtn.ToolTipText = Translation.Get("GeneralVoiceChat");
        MusicStreamBtn.ToolTipText = Translation.Get("GeneralMusicStream");
        HelpBtn.ToolTipText = Translation.Get("GeneralHelp");
        SettingBtn.ToolTipText = Translation.Get("GeneralSettings");

        AnimateCameraObj.SetActive(false);
    }

	/// <summary>
	/// Every flag defaults to true. The grid customization below runs last and can override what
	/// the flags chose.
	/// </summary>
	public void Show(bool isShowBottomMenu = true, bool isShowChat = true, bool isShowTopRight = true, bool isShowHotBar = true, bool isShowSetting = true)
	{
		gameObject.SetActive(true);

		MenuBarObj.SetActive(isShowBottomMenu);
		ChatWin.gameObject.SetActive(isShowChat);
		TopRightPanel.gameObject.SetActive(isShowTopRight);
		SettingBtn.gameObject.SetActive(isShowSetting);

		if (!string.IsNullOrEmpty(Session.UserProfileImageURL))
			SetProfileImage(Session.UserProfileImageURL);

		if (isShowTopRight)
		{
			TopRightPanel.UpdateMailNotification();
			TopRightPanel.RoomNameTxt.text = WorldManager.GetRoomName();
		}

		// HotBar.Show also refreshes the slots from the session.
		if (isShowHotBar)
			HotBar.Show();
		else HotBar.Hide();

		UpgradeAccountObj.SetActive(Session.IsGuest);

		HomeBtnTxt.text = Translation.Get("ButtonHome");

		MusicStreamBtn.gameObject.SetActive(false);

		 // The button shows only when IsFeatureLocked is true. OnGUI then hides it while the
		 // screen is already full screen.
		 FullScreenBtn.gameObject.SetActive(PlatformChecks.IsFeatureLocked());  

		FullScreenBtnTxt.text = Translation.Get("ButtonFullScreen");

		// Each button is shown only when its value equals ViewState.Show; any other value hides
		// it. The hotbar setting can only hide, never show. For chat, HideWithButton goes through
		// the chat window's own hide handler, Hide deactivates it outright, and any other value
		// leaves the isShowChat choice in place.
		if (Session.Grid != null)
		{
			if (Session.Grid.Customization != null)
			{
				var customization = Session.Grid.Customization;

				//s Hotbar
				if (customization.Hotbar == (int)GridCustomization.ViewState.Hide)
					HotBar.Hide();

				//s Friends
				FriendsBtn.gameObject.SetActive(customization.Friends == (int)GridCustomization.ViewState.Show);

				//s Explore
				ExploreBtn.gameObject.SetActive(customization.Explore == (int)GridCustomization.ViewState.Show);

				//s Home
				HomeBtn.gameObject.SetActive(customization.Home == (int)GridCustomization.ViewState.Show);

				//s Quests
				QuestsBtn.gameObject.SetActive(customization.Quests == (int)GridCustomization.ViewState.Show);

				//s Inventory
				InventoryBtn.gameObject.SetActive(customization.Inventory == (int)GridCustomization.ViewState.Show);

				//s Outfit
				OutfitBtn.gameObject.SetActive(customization.Outfit == (int)GridCustomization.ViewState.Show);

				//s Shop
				ShopBtn.gameObject.SetActive(customization.Shop == (int)GridCustomization.ViewState.Show);

				//s Auction
				AuctionBtn.gameObject.SetActive(customization.Auction == (int)GridCustomization.ViewState.Show);

				//s Help
				HelpBtn.gameObject.SetActive(customization.Help == (int)GridCustomization.ViewState.Show);

				//s Currency
				TopRightPanel.CurrencyObj.SetActive(customization.Currency == (int)GridCustomization.ViewState.Show);

				//s Chat
				if (customization.Chat == (int)GridCustomization.ChatState.HideWithButton)
					ChatWin.HideChatBtnOnClick();
				else if (customization.Chat == (int)GridCustomization.ChatState.Hide)
					ChatWin.gameObject.SetActive(false);
			}
		}
    }

	public void Hide()
	{
		// Also hides the jukebox window's top bar.
		gameObject.SetActive(false); UIManager.JukeboxWin.HideTopBar();
	}

	/// <summary>
	/// Sets the profile image.
	/// </summary>
	public void SetProfileImage(string imageUrl)
	{
		// A fetch starts only for a URL different from the last loaded one. The upgrade prompt is
		// updated either way.
		if (_profileImageURL != imageUrl)
			AssetLoader.FetchTextureFromServer(imageUrl, texture =>
			{
				_profileImageURL = imageUrl;
				SetProfileImage(texture);
			}, false, true, false);

		UpgradeAccountObj.SetActive(Session.IsGuest);
	}

	/// <summary>
	/// Sets the profile image.
	/// </summary>
	public void SetProfileImage(Texture2D texture)
	{
		// Height stays fixed and width is stretched to the texture's aspect. For a 100x100 rect
		// and a 200x100 texture, scale is 100/100 = 1 and the x scale is 200*1/100 = 2.
		HeadImg.rectTransform.localScale = Vector3.one;
		var scale = HeadImg.rectTransform.rect.height / texture.height;
		HeadImg.rectTransform.localScale = new Vector3((texture.width * scale) / HeadImg.rectTransform.rect.width, 1, 1);
		
		HeadImg.texture = texture;

		// Keeps the player window in sync when it is showing the user's own avatar.
		if (UIManager.PlayerWin.PlayerId == Session.AvatarID)
			UIManager.PlayerWin.SetProfileImage(texture);
	}

	/// <summary>
	/// Profiles the image on click.
	/// </summary>
	public void ProfileImageOnClick()
	{
		UIManager.PlayerWin.Show(Session.AvatarID);
	}

	/// <summary>
	/// Friends the button on click.
	/// </summary>
	public void FriendsBtnOnClick()
	{
		if (UIManager.FriendsWin.gameObject.activeSelf) UIManager.FriendsWin.Hide();
		else UIManager.FriendsWin.Show();
	}

	/// <summary>
	/// Exploreds the button on click.
	/// </summary>
	public void ExploreBtnOnClick()
	{
		// Falls back to an alert when no map window exists.
		if (UIManager.MapWin != null) { UIManager.MapWin.Show(RoomCategory.PublicRoom); return; }

		CallbackHelpers.Alert("An unknown error ocurred while trying to open the map (M-E001)", "OK", null, null, null);
	}

	/// <summary>
	/// Quests the button on click.
	/// </summary>
	public void QuestsBtnOnClick()
	{
		if (UIManager.QuestsWin.gameObject.activeSelf) UIManager.QuestsWin.gameObject.SetActive(false);
		else UIManager.QuestsWin.Show();
	}

	/// <summary>
	/// Inventories the button on click.
	/// </summary>
	public void InventoryBtnOnClick()
	{
		if (UIManager.InventoryWin.gameObject.activeSelf) UIManager.InventoryWin.Hide();
		else UIManager.InventoryWin.Show("", null, 0, "");
	}

	/// <summary>
	/// Outfit button on click.
	/// </summary>
	public void OutfitBtnOnClick()
	{
		// Only opens the outfit window, never closes it. A missing avatar or a locked one (for
		// example, a seated one) gets a notice instead.
		if (!UIManager.OutfitWin.gameObject.activeSelf)
		{
			if (WorldManager.Me != null)
			{
				if (!WorldManager.Me.Locked) { UIManager.OutfitWin.Show(); return; }
			}

			HintManager.ShowNotice("Your avatar is busy", "Your avatar cannot do that right now. Try sitting up if you are seated.", Constants.NoticeType.Info);
		}
	}

	/// <summary>
	/// Snapshots the button on click.
	/// </summary>
	public void SnapshotBtnOnClick()
	{
		if (UIManager.PhotoWin.gameObject.activeSelf) UIManager.PhotoWin.Hide();
		else UIManager.PhotoWin.Show();
	}

	/// <summary>
	/// Homes the button on click.
	/// </summary>
	public void HomeBtnOnClick()
	{

		// The screen state is reset before any branch runs.
		UIBaseInternal.CurrentScreen = UIBaseInternal.ScreenState.Normal;

		// In the spawn room, the room list opens without a server call.
		if (WorldManager.IsInSpawnRoom())
		{
			UIManager.UserRoomsWin.Show(0u, "");
			return;
		}

		if (_teleportToRoom)
		{
			HintManager.ShowNotice("Home", "Please wait a moment...", Constants.NoticeType.Info);
			return;
		}

		_teleportToRoom = true;

		HintManager.ShowNotice("Home", "Now checking your region...", Constants.NoticeType.Info);

		// Check if this user has a room
		AppBootstrap.CreateRoom(room =>
		{
			if (room.HasRoom)
			{
				_teleportToRoom = false;
				UIManager.UserRoomsWin.Show(0u, "");
			}
			else if (Session.IsGuest)
			{
				_teleportToRoom = false;
                ConfirmWinBaseInternal.Instance.Show(PlatformChecks.ShowRegister, null, "", Translation.Get("ConfirmRegister"), Translation.Get("ButtonRegisterNow"), Translation.Get("ButtonNotNow"), "", 0, 0, "");
			}
			else
			{
				HintManager.ShowNotice("Home", "Creating your region...", Constants.NoticeType.Info);
				AppBootstrap.CreateRoom(region => { _teleportToRoom = false; WorldManager.AvatarSendToRoom(region.ID, 0, false); }, "", 0);
			}
		}, 0u);
	}

	/// <summary>
	/// Shops the button on click.
	/// </summary>
	public void ShopBtnOnClick()
	{
		if (UIManager.ShopWin.gameObject.activeSelf) UIManager.ShopWin.Hide();
		else UIManager.ShopWin.Show(Constants.Type.Clothes, null);		
	}

	/// <summary>
	/// Auctions the button on click.
	/// </summary>
	public void AuctionBtnOnClick()
	{
		if (UIManager.AuctionWin.gameObject.activeSelf) UIManager.AuctionWin.Hide();
		else UIManager.AuctionWin.Show();
	}

	/// <summary>
	/// Displays the pets button.
	/// </summary>
	public void DisplayPetsBtn(bool display = true)
	{
		PetsBtn.gameObject.SetActive(display);
	}

	/// <summary>
	/// Pets the button on click.
	/// </summary>
	public void PetsBtnOnClick()
	{
    }

	/// <summary>
	/// Helps the button on click.
	/// </summary>
	public void HelpBtnOnClick()
	{
		if (UIManager.HelpWin.gameObject.activeSelf) UIManager.HelpWin.Hide();
		else UIManager.HelpWin.Show();
	}

	/// <summary>
	/// Settings the button on click.
	/// </summary>
	public void SettingBtnOnClick()
	{
		if (UIManager.SettingWin.gameObject.activeSelf) UIManager.SettingWin.Hide();
		else UIManager.SettingWin.Show();
	}
	
	/// <summary>
	/// Upgrades the account button on click.
	/// </summary>
	public void UpgradeAccountBtnOnClick()
	{
		if (Session.IsGuest)
			PlatformChecks.ShowRegister();
	}
	
	public void ShowAnimateCameralPanel()
	{
		AnimateCameraObj.SetActive(true);

		// Any stored value other than "false", including a missing key, turns the toggle on.
		if (PlayerPrefs.GetString("SpaceAnimateCamera") == "false")
			AnimateCameralTgl.isOn = false;
		else
			AnimateCameralTgl.isOn = true;
	}

	public void HideAnimateCameralPanel()
	{
		AnimateCameraObj.SetActive(false);
	}

	public void AnimateCameralTglOnClick()
	{
		if (AnimateCameralTgl.isOn)
			PlayerPrefs.SetString("SpaceAnimateCamera", "true");
		else
			PlayerPrefs.SetString("SpaceAnimateCamera", "false");
	}

	public void ShowMusicStreamButton()
	{
		MusicStreamBtn.gameObject.SetActive(true);

		Debug.Log("SpaceMusicStream is " + PlayerPrefs.GetString("SpaceMusicStream"));

		// As with the camera setting, the music stream defaults to on unless the stored value is
		// exactly "false".
		if (PlayerPrefs.GetString("SpaceMusicStream") != "false")
			IsMusicStreamOn = true;
		else
			IsMusicStreamOn = false;

		MusicStreamOnObj.SetActive(IsMusicStreamOn);
	}

	public void MusicStreamBtnOnClick()
	{
		// Flips the flag, stores it for later sessions, and updates the on indicator.
		IsMusicStreamOn = !IsMusicStreamOn;

		Debug.Log("MusicStreamBtnOnClick SpaceMusicStream is " + IsMusicStreamOn);

		if (IsMusicStreamOn)
			PlayerPrefs.SetString("SpaceMusicStream", "true");
		else
			PlayerPrefs.SetString("SpaceMusicStream", "false");

		MusicStreamOnObj.SetActive(IsMusicStreamOn);
    }


    /// <summary>
    /// OnGUI can run several times per frame. The early return leaves the button alone when the
    /// feature is not locked. Otherwise the button is visible only while windowed, and it is
    /// written only when its state is wrong.
    /// </summary>
    private void OnGUI()
    {
        if (!PlatformChecks.IsFeatureLocked())
            return;

        if (Screen.fullScreen == FullScreenBtn.gameObject.activeSelf)
        FullScreenBtn.gameObject.SetActive(!Screen.fullScreen);
    }

}
