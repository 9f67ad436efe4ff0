/*
 * Runs the sign-up window during the avatar picker. Step one shows only the whole-left/right
 * buttons; step two shows the arrow buttons and the name panel and records the chosen outfit and
 * template. ContinueBtnOnClick creates the session with those choices. Guests then proceed
 * straight to login, while a regular sign-up first confirms the avatar and goes through the
 * account-upgrade window.
 */
using System;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class SignUpWinBaseInternal : MonoBehaviour
{
	public Text TitleTxt;

	public Text InfoTxt;

	public SWButtonBaseInternal WholeLeftBtn;

	public SWButtonBaseInternal WholeRightBtn;

	public SWButtonBaseInternal LeftArrowBtn;

	public SWButtonBaseInternal RightArrowBtn;

	public SWInputFieldBaseInternal NameInput;

	public Text ErrorInfo;

	public Text ContinueButtonTxt;

	public SWButtonBaseInternal ContinueBtn;

	public GameObject ChooseNamePanelObj;

	/// <summary>
	/// Set by SetGuest before the window is shown; decides where OnSignUpComplete goes and the
	/// continue button's label.
	/// </summary>
	private bool _isGuest;

	/// <summary>
	/// Both selection IDs are recorded by ShowStepTwo and passed to LoginToGridById in
	/// ContinueBtnOnClick.
	/// </summary>
	private int _selectedTemplateId;

	private int _selectedPlayerOutfitId;

	public void SetGuest(bool isGuest)
	{
		this._isGuest = isGuest;
		this.ContinueButtonTxt.text = (isGuest ? Translation.Get("ButtonLogin") : Translation.Get("ButtonContinue"));
		this.ErrorInfo.text = "";
	}

	public void ShowStepOne(string title, string info)
	{
		this.TitleTxt.text = title;
		this.InfoTxt.text = info;
		base.gameObject.SetActive(true);
		this.WholeLeftBtn.gameObject.SetActive(true);
		this.WholeRightBtn.gameObject.SetActive(true);
		this.LeftArrowBtn.gameObject.SetActive(false);
		this.RightArrowBtn.gameObject.SetActive(false);
		this.ChooseNamePanelObj.SetActive(false);
	}

	public void ShowStepTwo(string title, string info, int selectedPlayerOutfitId, int selectedTemplateId = 0)
	{
		this.TitleTxt.text = title;
		this.InfoTxt.text = info;
		this._selectedTemplateId = selectedTemplateId;
		this._selectedPlayerOutfitId = selectedPlayerOutfitId;
		base.gameObject.SetActive(true);
		this.WholeLeftBtn.gameObject.SetActive(false);
		this.WholeRightBtn.gameObject.SetActive(false);
		this.LeftArrowBtn.gameObject.SetActive(true);
		this.RightArrowBtn.gameObject.SetActive(true);
		this.ChooseNamePanelObj.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void ContinueBtnOnClick()
	{
		string username = this.NameInput.text;
		// Names need at least 6 characters, more than the 3 the login form requires.
		if (!App.ObjectSpawner.HasMinLength(username, 6))
		{
			this.ErrorInfo.text = Translation.Get("LoginUILongerName");
			return;
		}
		// Disabled during the request and re-enabled only on error, which prevents a second
		// submit.
		this.ContinueBtn.interactable = false;
		Session.LoginToGridById(new Action(this.OnSignUpComplete), delegate(string s)
		{
			this.ContinueBtn.interactable = true;
			this.ErrorInfo.text = s;
		}, this._selectedPlayerOutfitId, username, this._selectedTemplateId);
	}

	private void OnSignUpComplete()
	{
		if (this._isGuest)
		{
			UIManager.LoginUI.ProceedToLogin();
			return;
		}
		// After a regular sign-up the picker controls are hidden and the window is retitled as the
		// third step before the avatar choice is confirmed.
		this.LeftArrowBtn.gameObject.SetActive(false);
		this.RightArrowBtn.gameObject.SetActive(false);
		this.ChooseNamePanelObj.SetActive(false);
		this.TitleTxt.text = "3. Registration Details";
		this.InfoTxt.text = "Please fill in the following details to register your account.";
		UIManager.LoginUI.PickAvatarConfrimed();
		// Login continues only when the upgrade-account window calls back.
		UIManager.UpgradeAccountWin.Show(delegate
		{
			UIManager.LoginUI.ProceedToLogin();
		}, false);
	}
}
