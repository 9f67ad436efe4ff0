using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The WebGL page's XMPP bridge calling into the client by SendMessage on "INTERNAL_XMPP": a login opens the chat
// rooms, room and private messages land in the chat window.
[Collection("PlayMode")]
public class ChatBridgeTests
{
	[Fact]
	public void PageLoginOpensRoomsAndItsMessagesReachTheChat()
	{
		UIHost.LogIn();
		// Adding the receiver creates the "INTERNAL_XMPP" object found next.
		new GameObject("XMPP").AddComponent<FabricReciever>();
		var chat = UIManager.MainUI.ChatWin;
		var bridge = GameObject.Find("INTERNAL_XMPP");

		bridge.SendMessage("OnLogin");
		// The first room the login opens becomes the current channel.
		Assert.Equal("New User", chat.ChannelNameTxt.text);
		bridge.SendMessage("OnRecieveGroupMessageCompound", "{\"Target\":\"0@conference.grid\",\"Nick\":\"0@conference.grid/Ann\",\"Message\":\"hello all\",\"TimeString\":\"12:00\"}");
		bridge.SendMessage("OnRecieveMessageCompound", "{\"Target\":\"1002@grid\",\"Nick\":\"guest\",\"Message\":\"psst\",\"TimeString\":\"12:01\"}");
		Assert.Equal(new[] { "[12:00] Ann: hello all", "[12:01] guest: psst" }, chat.Messages.GetRange(chat.Messages.Count - 2, 2));
		// Jumping forward moves to the private conversation opened by the direct message.
		chat.ChannelJump(true);
		Assert.Equal("guest", chat.ChannelNameTxt.text);
	}
}
