using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A notification from another user arrives on the network's thread (NotificationMsg.ProcessNotification, the receiver's
// handler of NotificationManager.SendNotification); the mail notice is shown on the main thread by the action pump.
[Collection("PlayMode")]
public class MailNotificationTests
{
	[Fact]
	public void AMailReceivedNotificationFromTheNetworkThreadShowsANoticeOnTheNextFrame()
	{
		PlayMode.Reset();
		var notices = new List<string>();
		// The list is locked because the callback and the test both touch it.
		Application.LogCallback log = (text, stack, type) => { lock (notices) if (text.StartsWith("Notice (Info)")) notices.Add(text); };
		Application.logMessageReceived += log;
		try
		{
			// Wait ensures the network-thread handling has finished.
			Task.Run(() => NotificationMsg.ProcessNotification(new NotificationMsg { Sender = 1002, Name = "guest", Type = NotificationMsgType.MailReceived })).Wait();
			// The notice is queued for the main thread, so nothing shows before a frame runs.
			Assert.Empty(notices);
			PlayMode.RunUntil(() => notices.Count > 0, 10);
			// Exactly one notice: the queued action runs once.
			Assert.Single(notices);
		}
		finally { Application.logMessageReceived -= log; }
	}
}
