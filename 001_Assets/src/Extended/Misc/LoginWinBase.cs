using System;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the login window: Show configures which sections appear per platform and restores saved
/// choices, the server toggle picks live or test endpoints and starts a version check, and the
/// button handlers call Session login methods whose callbacks either proceed via UIManager.LoginUI
/// or put the error into ErrorInfo.
/// </summary>
[AddComponentMenu("")]
public class LoginWinBaseInternal : MonoBehaviour
{
	public GameObject ServerOptionWinObj;

	public Toggle ServerTgl;

	public GameObject ExistingUsersWinObj;

	public Text TitleTxt;

	public Text InfoTxt;

	public InputField UsernameInput;

	public InputField PasswordInput;

	public Dropdown LoginToDropDown;

	public Toggle RememberTgl;

	public Text ErrorInfo;

	public SWButtonBaseInternal LoginBtn;

	public GameObject NewUserWinObj;

	public SWButtonBaseInternal RegisterNewBtn;

	public Text RegisterNewBtnTxt;

	public SWButtonBaseInternal LoginGuestBtn;

	public GameObject SpacerWindows;

	public GameObject SpacerOSX;

	public Text VerstionTxt;

	public Text LatestVerstionTxt;

	public SWButtonBaseInternal LatestVersionBtn;

	/// <summary>
	/// Stays null until OnUpgradeInfo receives a reply; while null, each ServerToggleOnClick can
	/// start another version check.
	/// </summary>
	private UpgradeInfo _upradeInfo;

	public void Show(string error = "")
	{
		// The window's own root is activated further down, after the sections it contains have
		// been set.
		UIManager.MainUI.Show(false, false, false, false, true);
		this.ErrorInfo.text = error;
		this.NewUserWinObj.SetActive(false);
		this.LatestVersionBtn.gameObject.SetActive(false);
		// Only the macOS player swaps spacers; on other platforms both keep whatever state the
		// scene gave them.
		if (UnityEngine.Application.platform == RuntimePlatform.OSXPlayer && this.SpacerOSX != null && this.SpacerWindows != null)
		{
			this.SpacerOSX.SetActive(true);
			this.SpacerWindows.SetActive(false);
		}
		base.gameObject.SetActive(true);
		this.ExistingUsersWinObj.gameObject.SetActive(App.PlatformChecks.IsOutsideKongregate());
		this.RegisterNewBtn.gameObject.SetActive(App.PlatformChecks.IsOutsideKongregate());
		this.LoginGuestBtn.gameObject.SetActive(App.PlatformChecks.IsUnrestricted());
		if (this.ServerOptionWinObj != null)
		{
			this.ServerOptionWinObj.SetActive((App.PlatformChecks.IsStandalonePlatform() || App.PlatformChecks.IsTargetPlatformSupported()) && Constants.LiveServerUrl != Constants.TestServerUrl);
		}
		// Overrides the visibility set just above, so when KongregateBaseInternal is in use the
		// register button is always shown and relabelled.
		if (KongregateBaseInternal.InUse)
		{
			this.RegisterNewBtn.gameObject.SetActive(true);
			if (KongregateBaseInternal.LoggedIn)
			{
				this.RegisterNewBtnTxt.text = Translation.Get("LoginUILoginAs", new string[]
				{
					KongregateBaseInternal.UserName
				});
			}
			else
			{
				this.RegisterNewBtnTxt.text = Translation.Get("LoginUISignToKongrate");
			}
		}
		else
		{
			this.RegisterNewBtnTxt.text = Translation.Get("LoginUIRegisterNew");
		}
		// Index 2 selects the landing region and 0 the last visited place, so a grid with ID 250
		// preselects 2 and one with ID 200 preselects 0.
		this.LoginToDropDown.value = ((Session.Grid.ID > 200) ? 2 : 0);
		if (App.PlatformChecks.IsStandalonePlatform() || App.PlatformChecks.IsTargetPlatformSupported())
		{
			this.RememberTgl.gameObject.SetActive(true);
			this.LoginToDropDown.gameObject.SetActive(true);
			string @string = PlayerPrefs.GetString("RememberUsername");
			if (!string.IsNullOrEmpty(@string))
			{
				this.UsernameInput.text = @string;
				this.RememberTgl.isOn = true;
			}
			// ServerToggleOnClick copies the toggle into DebugOverride, so once the test server
			// has been chosen, every later Show forces the toggle on and locks it.
			if (App.PlatformChecks.DebugOverride)
			{
				this.ServerTgl.isOn = true;
				this.ServerToggleOnClick();
				this.ServerTgl.interactable = false;
			}
			else
			{
				this.ServerTgl.interactable = true;
				// The stored choice is honoured only when live and test URLs differ; the call
				// below then applies the matching URLs.
				this.ServerTgl.isOn = (Constants.LiveServerUrl != Constants.TestServerUrl && PlayerPrefs.GetString("SpaceServerTgl") == "true");
				this.ServerToggleOnClick();
			}
		}
		else
		{
			this.RememberTgl.gameObject.SetActive(false);
			this.LoginToDropDown.gameObject.SetActive(false);
		}
		this.VerstionTxt.text = Session.BuildVersion;
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void SettingsButtonClick()
	{
		UIManager.SettingWin.Show();
	}

	public void ServerToggleOnClick()
	{
		PlayerPrefs.SetString("SpaceServerTgl", this.ServerTgl.isOn ? "true" : "false");
		App.PlatformChecks.DebugOverride = this.ServerTgl.isOn;
		// The new-user section is hidden while the test server is selected.
		this.NewUserWinObj.SetActive(!this.ServerTgl.isOn);
		if (App.PlatformChecks.DebugOverride)
		{
			App.AppBootstrap.BaseUrl = Constants.TestServerUrl + "worldapi";
			App.AppBootstrap.AssetUrl = Constants.TestAssetHost.Replace("https://", "http://") + "assets";
		}
		else
		{
			App.AppBootstrap.BaseUrl = Constants.LiveServerUrl + "worldapi";
			App.AppBootstrap.AssetUrl = Constants.LiveAssetUrl;
		}
		// Skipped when IsTargetPlatformSupported is true; otherwise the reply arrives later in
		// OnUpgradeInfo.
		if (this._upradeInfo == null)
		{
			if (!App.PlatformChecks.IsTargetPlatformSupported())
			{
				App.AppBootstrap.CheckVersion(UpdateVersion.ReleaseVersion, UnityEngine.Application.platform.ToString(), new Action<UpgradeInfo>(this.OnUpgradeInfo));
				return;
			}
			Debug.Log("Skipping version check as currently in editor.");
		}
	}

	public void LoginMaleFastClick()
	{
		this.LoginFastClick(1);
	}

	public void LoginFemaleFastClick()
	{
		this.LoginFastClick(2);
	}

	private void LoginFastClick(int templateID)
	{
		// Builds a guest name from the whole days since a fixed reference day plus a random number
		// from 1000000 to 9999999, so repeated guest logins rarely collide.
		string username = "Guest " + (int)DateTime.UtcNow.Subtract(new DateTime(2017, 11, 27)).TotalDays + UnityEngine.Random.Range(1000000, 9999999);
		Session.LoginToGridById(delegate
		{
			UIManager.LoginUI.ProceedToLogin();
		}, delegate(string s)
		{
			this.ErrorInfo.text = s;
		}, 0, username, templateID);
	}

	public void LoginBtnOnClick()
	{
		string username = this.UsernameInput.text.Trim();
		string password = this.PasswordInput.text.Trim();
		// Fails locally without a request unless HasMinLength accepts both trimmed values with a
		// minimum of 3.
		if (!App.ObjectSpawner.HasMinLength(username, 3) || !App.ObjectSpawner.HasMinLength(password, 3))
		{
			this.ErrorInfo.text = Translation.Get("LoginUILoginFailed");
			return;
		}
		// Disabled to stop repeat submissions; only the failure callback enables it again.
		this.LoginBtn.interactable = false;
		// Dropdown index 0 maps to "lastvisited", 1 to "home" and 2 to "landingregion"; with
		// Defaultbgid 57, index 2 sends "57" instead.
		string landing = (this.LoginToDropDown.value == 1) ? "home" : ((this.LoginToDropDown.value == 2) ? "landingregion" : "lastvisited");
		if (Session.Grid.Defaultbgid > 0 && landing == "landingregion")
		{
			landing = Session.Grid.Defaultbgid.ToString();
		}
		Session.LoginLastVisited(delegate
		{
			if (this.RememberTgl.isOn)
			{
				PlayerPrefs.SetString("RememberUsername", username);
				// The password key is deleted in both branches, so a successful login leaves no
				// stored password.
				PlayerPrefs.DeleteKey("RememberPassword");
			}
			else
			{
				PlayerPrefs.DeleteKey("RememberUsername");
				PlayerPrefs.DeleteKey("RememberPassword");
			}
			UIManager.LoginUI.ProceedToLogin();
		}, delegate(string s)
		{
			this.ErrorInfo.text = s;
			this.LoginBtn.interactable = true;
		}, username, password, landing);
	}

	public void ResetPwdBtnOnClick()
	{
		UIBaseInternal.OpenURL(App.PlatformChecks.GetSiteUrl("forgot-password"), false, false);
	}

	public void LatestVersionBtnOnClick()
	{
		// The grid's own site URL wins; the download page is used only when it is empty.
		string url = string.IsNullOrEmpty(Session.Grid.SiteUrl) ? App.PlatformChecks.GetSiteUrl("download") : Session.Grid.SiteUrl;
		UIBaseInternal.OpenURL(url, false, false);
	}

	public void RegisterNewBtnOnClick()
	{
		// Three cases: logged in to KongregateBaseInternal tries a platform login and falls back
		// to guest sign-up with the name prefilled, not logged in opens its login popup, and
		// otherwise the normal sign-up opens.
		if (KongregateBaseInternal.InUse)
		{
			if (KongregateBaseInternal.LoggedIn)
			{
				Session.LoginWithPlatform(delegate
				{
					this.Hide();
					UIManager.LoginUI.ProceedToLogin();
				}, delegate
				{
					UIManager.LoginUI.SignUpWin.NameInput.text = KongregateBaseInternal.UserName;
					UIManager.LoginUI.ShowSignUp(true);
				}, Platform.Kongregate, KongregateBaseInternal.UserID, KongregateBaseInternal.Token);
				return;
			}
			KongregateBaseInternal.LoginPopup();
			return;
		}
		else
		{
			UIManager.LoginUI.ShowSignUp(false);
		}
	}

	public void LoginGuestBtnOnClick()
	{
		UIManager.LoginUI.ShowSignUp(true);
	}

	private void OnUpgradeInfo(UpgradeInfo info)
	{
		this._upradeInfo = info;
		// The latest-version button appears only for a release newer than the running one.
		if (info.UpgradeAvailable > UpdateVersion.ReleaseVersion)
		{
			this.LatestVerstionTxt.text = Translation.Get("LoginWinLatestVersion", new string[]
			{
				BuildVersionCoreBaseInternal.GetVersionString(info.UpgradeAvailable)
			});
			this.LatestVersionBtn.gameObject.SetActive(true);
		}
		// Any nonzero UpgradeRequired hides the login window; the info window's button opens the
		// upgrade URL, preferring the grid's site URL, and then quits.
		if (info.UpgradeRequired > 0)
		{
			string url = string.IsNullOrEmpty(Session.Grid.SiteUrl) ? info.UpgradeUrl : Session.Grid.SiteUrl;
			Debug.Log("Quitting, an upgrade is required from " + url);
			base.gameObject.SetActive(false);
			InfoWinBaseInternal.Show(Translation.Get("LoginWinUpgradeRequired", new string[]
			{
				url
			}), "", Translation.Get("ButtonUpgrade"), delegate
			{
				UnityEngine.Application.OpenURL(url);
				UnityEngine.Application.Quit();
			});
		}
	}
}
