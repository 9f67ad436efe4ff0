/*
 * Holds one received chat message's sender, text, channel and time.
 */
using System;

public class ChatMessageInfo
{
	public string Sender;
	public uint SenderID;
	public string Contents;
	public ChatChannel Channel;
	public DateTime MsgTime;
}
