/*
 * Builds a blank voice chat toggle and clicks it on. It then sends a global property update
 * setting this avatar's voip state to 1, which must switch the toggle off and make its button
 * non-interactable.
 */
using System.Collections.Generic;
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
		toggle.OnGlobalPropertyUpdate(new Dictionary<object, object> { { "space.voip.state_" + Session.AvatarID, 1 } });
		Assert.False(toggle.On || toggle.ToggleOnObj.activeSelf);
		Assert.False(toggle.VoiceChatToggleBtn.interactable);
	}
}
