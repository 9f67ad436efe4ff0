/*
 * The Login helper waits for either callback, error or success. The test sends the mail as the
 * host's user, then logs in as guest and opens the mail window.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Mail: compose to a friend from the mail window, send, and the friend finds it in the inbox.
[Collection("PlayMode")]
public class MailWinTests
{
	static void Login(string user, string password)
	{
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, user, password, "lastvisited");
		PlayMode.RunUntil(() => done, 300);
	}

	[Fact]
	public void ComposedMailReachesTheFriendsInbox()
	{
		Host.Login();
		UIBlank.Window<MailWinBaseInternal>("MailWinPrefab", ("OriginalMailItemObj", typeof(MailItemBaseInternal)), ("ListItemOriginalObj", typeof(ListItemBaseInternal)));
		UIManager.MailWin.ShowSendMail(1002);
		// Sending waits until the friend list has loaded and selected recipient 1002.
		PlayMode.RunUntil(() => UIManager.MailWin.FriendsDropDown.SelectedId == 1002, 300);
		UIManager.MailWin.ContentInput.text = "See you at the plaza";
		UIManager.MailWin.SendBtnOnClick();
		PlayMode.RunUntil(() => UIManager.MailWin.InboxPanelObj.activeSelf, 300);

		Login("guest", "guest");
		// Session.Mail is cleared so that the next wait ends only on a fresh download for guest.
		Session.Mail = null;
		UIManager.MailWin.Show();
		PlayMode.RunUntil(() => Session.Mail != null, 300);
		PlayMode.Run(2);
		// The sent content is expected in the item's SubjectTxt.
		Assert.Contains(Object.FindObjectsOfType<MailItemBaseInternal>(), m => m.SubjectTxt.text == "See you at the plaza" && m.SenderTxt.text == "tester");
	}
}
