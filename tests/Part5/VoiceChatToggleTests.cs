/*
 * Play-mode tests for voice chat. A toggle's button and a region-wide voice state update switch it
 * off and lock it. A first voice packet from a registered remote avatar makes the voice core add a
 * controller for that player.
 */
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class VoiceChatToggleTests
{
	[Fact]
	public void TheButtonTogglesAndAVoiceUpdateInARegionMutedByDefaultTurnsItOffAndLocksIt()
	{
		PlayMode.Reset();
		var toggle = UIBlank.Build<VoiceChatToggleBaseInternal>();
		toggle.OnToggle();
		Assert.True(toggle.On && toggle.ToggleOnObj.activeSelf);
		// The state key carries the local avatar's ID, so the update is aimed at this player.
		toggle.OnGlobalPropertyUpdate(new Dictionary<object, object> { { "space.voip.state_" + Session.AvatarID, 1 } });
		Assert.False(toggle.On || toggle.ToggleOnObj.activeSelf);
		Assert.False(toggle.VoiceChatToggleBtn.interactable);
	}

	[Fact]
	public void AFirstVoicePacketGivesThatPlayerAVoiceController()
	{
		UIHost.LogIn();
		var other = UIHost.OtherAvatar();
		WorldManager.avatarComponents[other.AvatarID] = other;   // as the network's join of that player registers it
		var prefab = Prefabs.Blank("DFVoicePlayer", typeof(SpaceDFVoiceController));
		prefab.AddComponent<AudioSource>();
		Resources.Register("DFVoicePlayer", prefab);
		SpaceDFVoiceCore.Initialise();
		// Empty byte arrays are enough, since only the sender's ID decides whether an agent is
		// made.
		SpaceDFVoiceCore.Instance.Process(new byte[0], new byte[0], (int)other.AvatarID);
		Assert.True(SpaceDFVoiceCore.Instance.HasAgent((int)other.AvatarID));
		var controller = other.GetComponentInChildren<SpaceDFVoiceController>(true);
		Assert.Equal(((int)other.AvatarID, false), (controller.PlayerID, controller.Local));
		// The registry is static and shared, so the avatar is removed to keep it out of later
		// tests.
		WorldManager.avatarComponents.Remove(other.AvatarID);
	}
}
