/// <summary>
/// A chat channel's kind, name and ID, with the ID kept as text; the uint constructor converts a
/// numeric ID to text.
/// </summary>
public enum ChannelType
{
	User,
	System,
	Group,
	Chatroom
}

public class ChatChannel
{
	public ChannelType Type;
	public string Name;
	public string ID;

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
