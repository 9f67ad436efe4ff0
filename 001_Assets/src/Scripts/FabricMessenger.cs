namespace App
{
	// The browser XMPP bridge's side in the app: chat rooms it joined open in the chat window, messages go to the chat.
	internal static class FabricMessenger
	{
		static uint Id(string id)
		{
			uint value;
			return uint.TryParse(id, out value) ? value : 0;
		}

		internal static void AddChatChannel(ChannelType type, string id, string name)
		{
			UIManager.MainUI.ChatWin.InitChat(new ChatChannel(type, name, Id(id)));
		}

		// A private message: jid is the sender's user id.
		internal static void ReceiveChat(string jid, string nick, string message, string subdata, string subtype, string timeString)
		{
			UIBaseInternal.QueueChatMessage(message, nick, Id(jid), new ChatChannel(ChannelType.User, nick, Id(jid)), timeString);
		}

		internal static void ReceiveGroupChat(string channel, string sender, string message, string timeString)
		{
			ChatChannel room = new ChatChannel(ChannelType.Chatroom, channel, Id(channel));
			UIBaseInternal.QueueChatMessage(message, sender, 0, room, timeString);
			if (sender == Session.UserName)
				ChatService.ChatSubmitted(room, message);
		}
	}
}
