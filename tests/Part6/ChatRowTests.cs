using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The chat window's rows for received lines: a system notice is an emote line in pink without a name button, a
// user's line keeps a plain-text copy and its name opens the sender's profile.
[Collection("PlayMode")]
public class ChatRowTests
{
	[Fact]
	public void SystemAndUserLinesBecomeRows()
	{
		UIHost.LogIn();
		ChatWinBaseInternal chat = UIManager.MainUI.ChatWin;
		// The row template gets an Image and is hidden; rows are made from it, and rows without a
		// Message are ignored below.
		chat.OriginalMessageItem.gameObject.AddComponent<Image>();
		chat.OriginalMessageItem.gameObject.SetActive(false);
		UIBaseInternal.QueueSystemMessage("Welcome back");
		UIBaseInternal.QueueChatMessage("hi <b>there</b>", "guest", 1002, new ChatChannel(ChannelType.User, "guest", 1002), "12:30");
		MessageItemBaseInternal[] rows = chat.GetComponentsInChildren<MessageItemBaseInternal>().Where(r => r.Message != null).ToArray();
		Assert.Equal(2, rows.Length);
		// A system notice carries sender 0; the user's line keeps its sender id, 1002.
		MessageItemBaseInternal notice = rows.Single(r => r.Message.SenderID == 0), line = rows.Single(r => r.Message.SenderID == 1002);
		// FF0072FF is the pink colour tag around the notice.
		Assert.Contains("FF0072FF", notice.MessageText.text);
		Assert.Equal("System Welcome back", notice.Field.text);
		Assert.False(notice.NameButton.gameObject.activeSelf);
		// The plain-text copy has the <b> tags stripped.
		Assert.Equal("hi there", line.Field.text);
		// The name button shows the sender and then a bracketed part; only its start is fixed.
		Assert.StartsWith("guest [", line.ButtonText.text);
		line.ButtonOnClick();
		// The profile is loaded from the server, so this waits up to 300 frames for the name to
		// appear.
		PlayMode.RunUntil(() => UIManager.PlayerWin.UserNameTxt.text != "", 300);
		Assert.Equal(1002u, UIManager.PlayerWin.PlayerId);
		Assert.Equal("guest", UIManager.PlayerWin.UserNameTxt.text);
	}
}
