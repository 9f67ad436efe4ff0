using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class MailboxTests
{
	[Fact]
	public void MailboxIsClickableWithinTenMetresAndItsClickOpensTheInboxFromTheServer()
	{
		Host.Login();
		Part2Ui.Root("MailWinPrefab", typeof(MailWinBaseInternal));
		var player = new GameObject("PlayerChar");
		var avatar = new GameObject("Player Avatar");
		avatar.transform.SetParent(player.transform);
		avatar.AddComponent<AvatarComponentBaseInternal>();
		WorldManager.RegisterPlayer(player);
		var box = new GameObject("Mailbox");
		var click = box.AddComponent<ClickableBaseInternal>();
		box.AddComponent<AudioSource>();
		box.AddComponent<MailboxBaseInternal>().Mail = box.AddComponent<Animation>();
		box.transform.position = new Vector3(0, 0, 12);
		PlayMode.Frame();

		// The box is at z=12. The player at z=3 is 9 away (enabled), at z=30 is 18 away
		// (disabled), and at z=5 is 7 away (enabled again), so the toggle is checked in both
		// directions.
		player.transform.position = new Vector3(0, 0, 3);
		PlayMode.Frame();
		Assert.True(click.enabled);
		player.transform.position = new Vector3(0, 0, 30);
		PlayMode.Frame();
		Assert.False(click.enabled);
		player.transform.position = new Vector3(0, 0, 5);
		PlayMode.Frame();
		Assert.True(click.enabled);

		// Clearing the mail first means the wait below only ends once a fresh inbox has arrived.
		Session.Mail = null;
		click.InvokeClick();
		Assert.True(UIManager.MailWin.gameObject.activeSelf);
		PlayMode.RunUntil(() => Session.Mail != null, 300);
		Assert.Equal(1001u, Session.Mail.Messages[0].ToUserID);
	}
}
