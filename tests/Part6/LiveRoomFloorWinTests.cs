using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The live room editor's floor settings: the capacity typed is clamped to the floor's maximum, each floor its own.
[Collection("PlayMode")]
public class LiveRoomFloorWinTests
{
	[Fact]
	public void CapacityIsClampedToTheShownFloorsMaximum()
	{
		UIHost.LogIn();
		var win = Object.Instantiate(UIHost.Make(typeof(LiveRoomFloorWin))).GetComponent<LiveRoomFloorWin>();
		var big = new GameObject("big").AddComponent<RoomFloorBaseInternal>();
		big.FilesizeAssigned = 30;
		var small = new GameObject("small").AddComponent<RoomFloorBaseInternal>();
		small.FilesizeAssigned = 10;
		win.Show(big);
		// Shown on big and then on small, so the limit must follow the last floor's 10 MB, not the
		// first's 30 MB.
		win.Show(small);
		Assert.Equal("MB [Max 10MB]", win.CapacityTipTxt.text);
		win.CapacityInput.text = "25";
		win.CapacityInputOnValueChanged();
		// 25 is over the 10 MB maximum and is clamped to 10.
		Assert.Equal("10", win.CapacityInput.text);
	}
}
