using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A region script asks the player through the client's dialogs: a yes/no question, a text prompt and a colour picker, each answer reaching the script's closure; and a line in the local chat.
[Collection("PlayMode")]
public class LuaDialoguesTests
{
	[Fact]
	public void AnswersToTheScriptsDialogsReachItsClosures()
	{
		UIHost.LogIn();
		Object.Instantiate(UIHost.Make(typeof(PromptWinBaseInternal))).SetActive(true);
		var runtime = Host.Script(new GameObject("Kiosk"), @"
local d = Space.Dialogues
local obj = Space.Host.ExecutingObject
d.SendLocalChat('welcomes you', 'Guide')
d.OpenURL('https://tour.example/map')
d.YesNoInput('Join the tour?', 'Yes', 'No', function(yes) obj.Name = obj.Name .. tostring(yes) end)
function ask() d.TextInput('Your name?', 'OK', function(s) obj.Name = obj.Name .. ' ' .. s end) end
function paint() d.ColorPicker('Paint', 'OK', function(c) end, function(c) obj.Name = obj.Name .. ' ' .. c.G end, function() end, Color.New(0, 0.5, 0, 1)) end");
		// The name is cleared before the first frame, so it ends up holding only the answers.
		runtime.gameObject.name = "";
		PlayMode.Run(3);
		Assert.Equal("Join the tour?", ConfirmWinBaseInternal.Instance.ContentText.text);
		Assert.Contains("Guide welcomes you", UIManager.MainUI.ChatWin.Messages);
		// OpenURL is only checked through the log entry it writes.
		Assert.Contains(LogHistory.Entries, e => e.Message == "Application.OpenURL: https://tour.example/map");
		// Cancelling the yes/no question hands false to the closure, so the name starts with
		// "false" and no leading space.
		ConfirmWinBaseInternal.Instance.CancelBtn_OnClick();
		runtime.CallScriptFunction("ask");
		PlayMode.Run(2);
		var prompt = Object.FindObjectOfType<PromptWinBaseInternal>();
		prompt.PromptInput.text = "Ada";
		prompt.OKBtn_OnClick();
		runtime.CallScriptFunction("paint");
		PlayMode.Run(2);
		// The closure in the fourth argument receives the colour on OK; the starting colour's
		// green of 0.5 gives " 0.5".
		UIManager.ColorPickerWin.OnOKBtnClicked();
		Assert.Equal("false Ada 0.5", runtime.gameObject.name);
	}
}
