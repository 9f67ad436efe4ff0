/*
 * Shows a static text-input dialog through its one awoken instance, which hides itself in Awake.
 * Show fills the message, button captions and default input, and stores the callbacks statically,
 * replacing earlier ones. The title text is never set here. OK hides the window and passes the
 * current input text to its callback; Cancel hides it and calls the cancel callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class PromptWinBaseInternal : MonoBehaviour {
    //
    // Variables
    //
    public Text            TitleText;
    public Text            ContentText;
    public Text            OKBtnText;
    public Text            CancelBtnText;
    public SWInputFieldBaseInternal PromptInput;

    private static Action<string>   _okHandler = null;
    private static Action           _cancelHandler = null;

    private static PromptWinBaseInternal _self = null;

    #region Unity
    private void Awake()
    {
        _self = this;
        gameObject.SetActive(false);
    }
    #endregion
    //
    // Methods
    //
    public static void Show(string message, string okButton, Action<string> okClick, string cancelButton="", Action cancelClick=null, string defaultTxt="") {
        if (_self != null) {
            _self.transform.SetAsLastSibling();
            _okHandler = okClick;
            _cancelHandler = cancelClick;
            _self.ContentText.text = message;
            _self.OKBtnText.text = string.IsNullOrEmpty(okButton) ? Translation.Get("ButtonOK") : okButton;
            // Setting the input text each time clears whatever was typed during the previous
            // prompt.
            _self.PromptInput.text = defaultTxt;
            _self.CancelBtnText.text = string.IsNullOrEmpty(cancelButton) ? Translation.Get("ButtonCancel") : cancelButton;
            _self.gameObject.SetActive(true);
        }
    }

    
    public void OKBtn_OnClick () {
    	gameObject.SetActive(false);
        if (_okHandler != null) {
            _okHandler(PromptInput.text);
        }
    }

    public void CancelBtn_OnClick () {
        gameObject.SetActive(false);
        if (_cancelHandler != null) {
            _cancelHandler();
        }
    }
}
