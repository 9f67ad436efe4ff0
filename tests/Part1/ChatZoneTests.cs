/*
 * Logs into the UI, sets up two trigger zones and two avatars, and calls the zones' trigger
 * handlers by hand, reading the chat window's channel name after each call.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Area chat zones placed in a region: the local player walking into a zone's trigger joins its group channel, walking out closes it.
[Collection("PlayMode")]
public class ChatZoneTests
{
	static Collider Avatar(string name, bool player)
	{
		var go = new GameObject(name);
		go.AddComponent<AvatarControllerBaseInternal>().IsPlayer = player;
		return go.AddComponent<CapsuleCollider>();
	}

	static ChatZoneBaseInternal Zone(string area)
	{
		var go = new GameObject(area);
		// Inactive until the trigger collider and area name are set, so the zone starts with both.
		go.SetActive(false);
		go.AddComponent<BoxCollider>().isTrigger = true;
		var zone = go.AddComponent<ChatZoneBaseInternal>();
		zone.AreaName = area;
		go.SetActive(true);
		return zone;
	}

	[Fact]
	public void ThePlayerJoinsEachZonesChannelOnEnteringAndLeavesItOnExit()
	{
		UIHost.LogIn();
		var chat = UIManager.MainUI.ChatWin;
		var market = Zone("Market");
		var stage = Zone("Stage");
		Collider me = Avatar("PlayerChar", true), other = Avatar("Visitor", false);
		// Cleared so the first check shows that a non-player entering changes nothing.
		chat.ChannelNameTxt.text = "";

		market.OnTriggerEnter(other);
		Assert.Equal("", chat.ChannelNameTxt.text);
		market.OnTriggerEnter(me);
		Assert.Equal("Market", chat.ChannelNameTxt.text);
		stage.OnTriggerEnter(me);
		Assert.Equal("Stage", chat.ChannelNameTxt.text);
		stage.OnTriggerExit(me);
		// Leaving the inner zone goes back to the zone the player is still in.
		Assert.Equal("Market", chat.ChannelNameTxt.text);
		Object.Destroy(market.gameObject);
		// Destroy takes effect at the end of the frame, so one frame runs before the channel shows
		// empty.
		PlayMode.Run(1);
		Assert.Equal("", chat.ChannelNameTxt.text);
	}
}
