using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A charity box placed by a player: it looks up its owner's name; a click opens the charity window made out to that owner.
[Collection("PlayMode")]
public class CharityTests
{
	[Fact]
	public void ClickOpensTheCharityWindowForTheBoxOwner()
	{
		UIHost.LogIn();
		var box = new GameObject("Charity box");
		// The box fetches its owner's name from the server. Owner 1002 resolves to "guest".
		box.AddComponent<NetworkedObject>().OwnerID = 1002;
		box.AddComponent<CharityBaseInternal>();
		// The 60 frames cover the name lookup and the clickable being added.
		PlayMode.Run(60);
		box.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.True(UIManager.CharityWin.gameObject.activeSelf);
		var to = typeof(CharityWinBaseInternal).GetField("_toUserName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.Equal("guest", to.GetValue(UIManager.CharityWin));
	}
}
