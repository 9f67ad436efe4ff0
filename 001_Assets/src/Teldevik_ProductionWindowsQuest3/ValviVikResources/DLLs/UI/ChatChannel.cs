using System;

public enum ChannelType
{
	User,
	System,
	Chatroom,
	Group
}

// A chat conversation: a user, a chat room or group, or the system; ID is the user's or room's id.
	Group,
	Chatroom
}

public class ChatChannel
{
	public ChannelType Type;
	public string Name;
	public string ID;

	public ChatChannel(ChannelType type, string name, uint id)
	{
		Type = type;
		Name = name;
		ID = id.ToString();
	}
}

public class ChatMessageInfo
{
	public uint SenderID;
	public string Sender;
	public string Contents;
	public ChatChannel Channel;
	public DateTime MsgTime;
}
	public ChatChannel(ChannelType type, string name, string id)
	{
		Type = type;
		Name = name;
		ID = id;
	}

	public ChatChannel(ChannelType type, string name, uint id) : this(type, name, id.ToString())
	{
	}
}
