/*
 * Shows a form for reporting another user, with a choice of report, kick or ban and a free-text
 * reason. Show stores the target user and the caller's callbacks, resets the form and opens it,
 * while guests get a registration prompt instead. The toggle handlers keep _category in step with
 * the chosen action. The OK button sends category, user id and reason to the server and runs the
 * OK callback once the response arrives.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using ValviVik.Teldevik;
using Utility = ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class AbuseWinBaseInternal : MonoBehaviour
{
    public Text TitleText;
    public Text ContentText;
    public InputField ReasonInput;
    public Text OKBtnText;
    public Text CancelBtnText;
    public Toggle ReportToggle;
    public Toggle KickToggle;
    public Toggle BanToggle;
    public GameObject ActionsObj;

    private Action _okHandler;
    private Action _cancelHandler;
    private string _category;
    private uint _userId;
    private string _userName;

    public void Show(uint userId, string userName, Action okHandler = null, Action cancelHandler = null, string title = "", string message = "", string okButton = "", string cancelButton = "")
    {
        // Guests cannot report: they are offered registration and the window stays closed.
        if (Session.IsGuest)
        {
            ConfirmWinBaseInternal.Instance.Show(App.PlatformChecks.OpenRegisterURL, null, "", Utility.Translation.Get("ConfirmRegister"), Utility.Translation.Get("ButtonRegisterNow"), Utility.Translation.Get("ButtonNotNow"));

            return;
        }

        // Moving the window to the end of its parent's children draws it above its siblings.
        transform.SetAsLastSibling();

        _userId = userId;
        _userName = userName;
        _okHandler = okHandler;
        _cancelHandler = cancelHandler;
        // Each opening starts from the report action, matching the toggle states set just below.
        _category = "report";

        ReportToggle.isOn = true;
        KickToggle.isOn = false;
        BanToggle.isOn = false;

        ReasonInput.text = "";
        // An empty argument falls back to the translated default, e.g. title "" shows the
        // AbuseWinTitle entry.
        TitleText.text = title == "" ? Utility.Translation.Get("AbuseWinTitle") : title;
        ContentText.text = message == "" ? Utility.Translation.Get("AbuseWinContent") : message;
        OKBtnText.text = okButton == "" ? Utility.Translation.Get("ButtonReport") : okButton;
        CancelBtnText.text = cancelButton == "" ? Utility.Translation.Get("ButtonCancel") : cancelButton;

        // The extra actions panel appears only for users whose grade is above zero.
        if (Session.UserGrade > 0)
        {
            ActionsObj.SetActive(true);
        }
        else
        {
            ActionsObj.SetActive(false);
        }
        
        gameObject.SetActive(true);
    }

    public void OKBtn_OnClick()
    {
        LoadingWinBaseInternal.Instance.Show(false);

        // The reason is read at click time. The callback closes the loading overlay and this
        // window before posting the server's message as a notice.
        App.AppBootstrap.ReportAbuse(_category, _userId, ReasonInput.text, (ReportAbuseResponse response) =>
        {
            LoadingWinBaseInternal.Instance.Hide();
            gameObject.SetActive(false);

            App.HintManager.Notify("Abuse Report", response.message, Constants.NoticeType.Info);

            // When the server answers with iskick equal to 1, a kick-out message is also sent for
            // the reported user.
            if (response.iskick == 1)
            {
                NetworkBaseInternal.SendKickoutAvatarMsg(_userId, _userName);
            }

            if (_okHandler != null)
            {
                _okHandler();
            }
        });
    }

    public void CancelBtn_OnClick()
    {
        gameObject.SetActive(false);

        if (_cancelHandler != null)
        {
            _cancelHandler();
        }
    }

    public void ReportToggle_OnClick(bool isSelected)
    {
        // Only a toggle being switched on changes _category, so a toggle switching off leaves the
        // last choice in place.
        if (ReportToggle.isOn)
        {
            _category = "report";
        }
    }

    public void KickToggle_OnClick(bool isSelected)
    {
        if (KickToggle.isOn)
        {
            _category = "kick";
        }
    }

    public void BanToggle_OnClick(bool isSelected)
    {
        if (BanToggle.isOn)
        {

            _category = "ban";
        }
    }
}
