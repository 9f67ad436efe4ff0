using System;

// Handlers told of each chat message the player sends (the chat room echoes it back under the player's name).
public static partial class ChatService
{
	private static Action<ChatChannel, string> chatSubmitHandlers;

	public static void AddChatSubmitHandler(Action<ChatChannel, string> handler)
	{
		chatSubmitHandlers += handler;
	}

	public static void RemoveChatSubmitHandler(Action<ChatChannel, string> handler)
	{
		chatSubmitHandlers -= handler;
	}

	internal static void ChatSubmitted(ChatChannel channel, string message)
	{
		if (chatSubmitHandlers != null)
			chatSubmitHandlers(channel, message);
	}
}
