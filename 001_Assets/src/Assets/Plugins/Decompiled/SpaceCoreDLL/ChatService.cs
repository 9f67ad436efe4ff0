// Chat channels the client opens itself (area chats and the like); they show in the chat window.
public static partial class ChatService
{
	public static void RequestChannel(ChannelType type, string id, string name)
	{
		UIManager.MainUI.ChatWin.InitChat(new ChatChannel(type, name, id));
	}
}
