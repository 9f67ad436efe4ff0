/*
 * Drives an account registration window for guest sessions. Show fills in the window and opens it,
 * and the OK button validates the form before sending credentials through Session. Validation
 * stops at the first failing check and shows one translated message. On success the window hides
 * and runs the handler passed to Show, or Session's sign-up-complete screen when no handler was
 * given. The handler sits in a static field, so all window instances share it and each Show call
 * replaces it.
 */
using System;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;

[AddComponentMenu("")]
public class UpgradeAccountWinBaseInternal : MonoBehaviour
{
    public UnityEngine.UI.Text TitleTxt;
    public GameObject BenifitPanelObj;
    public GameObject UsernamePanelObj;
    public UnityEngine.UI.InputField Username;
    public UnityEngine.UI.InputField Email;
    public UnityEngine.UI.InputField Password;
    public UnityEngine.UI.InputField ConfirmPassword;
    public UnityEngine.UI.Toggle SubscribeToggle;
    public UnityEngine.UI.Toggle AcceptTermsToggle;
    public UnityEngine.UI.Text ErrorMessage;
    public UnityEngine.UI.Button CloseBtn;

    private static Action _okHandler;

    public void Show(Action okHandler = null, bool needUsername = true)
    {
        // For non-guests nothing changes: the window stays as it was and the stored handler is not
        // replaced.
        if (!Session.IsGuest)
            return;
        _okHandler = okHandler;
        this.gameObject.SetActive(true);
        this.UsernamePanelObj.SetActive(needUsername);
        this.Username.text = Session.UserName;
        this.transform.SetAsLastSibling();
        // The close button only shows when no handler was passed, so a caller that passes one
        // gives the user no close button.
        this.CloseBtn.gameObject.SetActive(okHandler == null);
        this.AcceptTermsToggle.isOn = false;
        // Grids with an ID of 200 or less get the benefit panel, the for-free title and the
        // subscribe toggle. ID 200 shows them and ID 201 hides them.
        this.BenifitPanelObj.SetActive(Session.Grid.ID <= 200U);
        this.TitleTxt.text = Session.Grid.ID <= 200U ? Translation.Get("UpgradeAccountWinRegisterForFree") : Translation.Get("UpgradeAccountWinRegister");
        this.SubscribeToggle.gameObject.SetActive(Session.Grid.ID <= 200U);
    }

    public void OKBtn_OnClick()
    {
        this.ErrorMessage.gameObject.SetActive(true);
        // Only the username is trimmed; the email and both passwords are checked exactly as typed.
        string text = this.Username.text.Trim();
        if (!ObjectSpawner.FillArray(text, 6))
        {
            this.ErrorMessage.text = Translation.Get("LoginUILongerName");
        }
        else if (!ObjectSpawner.IsValidEmailAddress(this.Email.text))
        {
            this.ErrorMessage.text = Translation.Get("GeneralEmailNotValid");
        }
        else if (this.Password.text != this.ConfirmPassword.text)
        {
            this.ErrorMessage.text = Translation.Get("GeneralPasswordsNotMatch");
        }
        else if (this.Password.text.Length < 6)
        {
            this.ErrorMessage.text = Translation.Get("GeneralPasswordNotValid");
        }
        else if (!this.AcceptTermsToggle.isOn)
        {
            this.ErrorMessage.text = Translation.Get("GeneralAcceptTerms");
        }
        else
        {
            // The error line is hidden while the request runs. The first callback shows it again
            // with the returned text, or with a generic message when that text is null or empty.
            this.ErrorMessage.gameObject.SetActive(false);
            Session.LoginWithCredentials(text, this.Password.text, this.Email.text, this.SubscribeToggle.isOn, s =>
            {
                this.ErrorMessage.gameObject.SetActive(true);
                ErrorMessage.text = string.IsNullOrEmpty(s) ? Translation.Get("GeneralUnknownError") : s;
            }, () =>
            {
                this.gameObject.SetActive(false);
                if (_okHandler != null)
                {
                    _okHandler();
                }
                else
                {
                    Session.ShowSignUpComplete();
                }
            });
        }
    }

    public void CloseBtn_OnClick()
    {
        this.gameObject.SetActive(false);
    }

    public void TermsBtn_OnClick()
    {
        UIBaseInternal.OpenURL(PlatformChecks.GetWebsiteUrl("terms-and-condition"), false, false);
    }
}
