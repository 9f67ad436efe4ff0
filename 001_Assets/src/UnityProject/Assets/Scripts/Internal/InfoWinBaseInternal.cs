/*
 * Shows a static single-button message window through its one awoken instance, which hides itself
 * in Awake. Show is silently ignored before that instance exists. OK hides the window and then
 * runs the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class InfoWinBaseInternal : MonoBehaviour {
    //
    // Variables
    //
    public Text       TitleText;
    public Text       ContentText;
    public Text       OKBtnText;
    private static Action _okHandler = null;
    private static InfoWinBaseInternal _self = null;

	private void Awake()
	{
		_self = this;
        gameObject.SetActive(false);
    }

    public static void Show(string message, string title="", string okButton="", Action okHandler=null) {
		if (_self != null) {
			_self.transform.SetAsLastSibling();
			// The handler is static, so each Show replaces the previous one, including with null.
			_okHandler = okHandler;
        	_self.TitleText.text = string.IsNullOrEmpty(title) ? Translation.Get("InfoWinTitle") : title;
			_self.ContentText.text = message;
        	_self.OKBtnText.text = string.IsNullOrEmpty(okButton) ? Translation.Get("ButtonOK") : okButton;
        	_self.gameObject.SetActive(true);
        }
    }

    
    public void OKBtn_OnClick () {
    	gameObject.SetActive(false);

        if (_okHandler != null) {
            _okHandler();
        }
    }
}
