/*
 * Drives the login screen's top-level panel: it switches between the login window and the sign-up
 * window and forwards avatar-picker button clicks to the LoginScreenBaseInternal handed to
 * ShowLogin. ShowLogin must run before ShowSignUp or any button handler, because it stores the
 * screen they all call into. ProceedToLogin is the shared exit that the login and sign-up windows
 * call once a session exists: it hides this panel and hands off to a freshly added bootstrap
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class LoginUIBaseInternal : MonoBehaviour
{
	public RawImage BackgroundImg;

	public LoginWinBaseInternal LoginWin;

	public SignUpWinBaseInternal SignUpWin;

	public GameObject CommunityObj;

	public GameObject SpaceLogoObj;

	public GameObject SpaceGridLogoObj;

	private LoginScreenBaseInternal _loginScreen;

	public void ShowLogin(LoginScreenBaseInternal loginScreen)
	{
		// Exactly one of the two logos is shown, split at grid ID 200: a grid with ID 200 shows
		// the space logo, 201 shows the grid logo.
		SpaceLogoObj.SetActive(Session.Grid.ID <= 200);
		SpaceGridLogoObj.SetActive(Session.Grid.ID > 200);
		base.gameObject.SetActive(true);
		this._loginScreen = loginScreen;
		this.LoginWin.Show(LoginScreenBaseInternal.LoginError);
		this.SignUpWin.Hide();
		CommunityObj.SetActive(Session.Grid.Customization == null || Session.Grid.Customization.Community != 2);
		// The background starts visible only when the feature lock is on, but a grid background
		// URL turns it on anyway once its texture loads.
		this.BackgroundImg.gameObject.SetActive(App.PlatformChecks.IsFeatureLocked());
		if (!string.IsNullOrEmpty(Session.Grid.BackgroundUrl))
		{
			App.AssetLoader.LoadTexture(Session.Grid.BackgroundUrl, delegate(Texture2D d)
			{
				this.BackgroundImg.gameObject.SetActive(true);
				this.BackgroundImg.texture = d;
			}, false, true, true);
		}
	}

	public void ShowSignUp(bool isGuest)
	{
		// Sign-up hides the background and community objects that ShowLogin may have turned on; it
		// relies on _loginScreen having been set there.
		this.BackgroundImg.gameObject.SetActive(false);
		this.LoginWin.Hide();
		this.CommunityObj.SetActive(false);
		this._loginScreen.LoadAvatarTemplates();
		this.SignUpWin.SetGuest(isGuest);
		this._loginScreen.SwitchToPickerView();
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void ProceedToLogin()
	{
		this.Hide();
		// A guest session is linked to the Kongregate account only when Kongregate is in use and
		// logged in; the response is only logged, and the login continues without waiting for it.
		if (Session.IsGuest && KongregateBaseInternal.InUse && KongregateBaseInternal.LoggedIn)
		{
			App.AppBootstrap.LinkAccount(Platform.Kongregate, KongregateBaseInternal.UserID, KongregateBaseInternal.Token, delegate(GenericResponse a)
			{
				Debug.Log("Linked account response (" + a.Code + "): " + a.Message);
			});
		}
		// A new BootstrapBaseInternal is added to this panel's GameObject, and NoAutoLogin and the
		// login-initialised state are set on it before LoginSuccess is called.
		BootstrapBaseInternal bootstrap = base.gameObject.AddComponent<BootstrapBaseInternal>();
		bootstrap.NoAutoLogin = true;
		bootstrap.SetLoginInitialised();
		bootstrap.LoginSuccess();
	}

	public void WholeLeftBtnOnClick()
	{
		this._loginScreen.MoveCamera(true);
	}

	public void WholeRightBtnOnClick()
	{
		this._loginScreen.MoveCamera(false);
	}

	public void LeftArrowBtnOnClick()
	{
		this._loginScreen.MoveAvatarFocus(true);
	}

	public void RightArrowBtnOnClick()
	{
		this._loginScreen.MoveAvatarFocus(false);
	}

	public void PickAvatarConfrimed()
	{
		this._loginScreen.PickAvatarConfirmed();
	}

	public void LogoutBtn_OnClick()
	{
		// With the feature lock on, logout navigates to a relative logout path instead of quitting
		// the application.
		if (App.PlatformChecks.IsFeatureLocked())
		{
			Application.OpenURL("/logout/");
			return;
		}
		Application.Quit();
	}
}
