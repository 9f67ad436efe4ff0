/*
 * Sets up a player and a bench seat, then clicks the seat and checks four things: the sit event,
 * the move onto the seat, the claim in the room properties and the frozen controller. Standing up
 * must undo each of them.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SeatTests
{
	[Fact]
	public void ClickingTheSeatSitsThePlayerAndClaimsItAndStandingUpPutsThemBack()
	{
		PlayMode.Reset();
		Session.AvatarID = 1001;
		var (playerChar, avatar) = Host.Player(1001);
		playerChar.transform.position = new Vector3(1, 0, 1);
		var seat = new GameObject("Bench").AddComponent<SeatImprovedBaseInternal>();
		seat.transform.position = new Vector3(4, 0.5f, 2);
		seat.Animation = new AnimationClip();
		seat.AddColliderToHideTag = seat.gameObject.AddComponent<BoxCollider>();
		int sits = 0;
		seat.OnPlayerSit = new UnityEngine.Events.UnityEvent();
		seat.OnPlayerSit.AddListener(() => sits++);
		// One frame lets the seat set itself up; the clickable read below only exists after it.
		PlayMode.Frame();

		var click = seat.GetComponent<ClickableBaseInternal>();
		click.InvokeClick();
		Assert.Equal(1, sits);
		Assert.Equal(new Vector3(4, 0.5f, 2), playerChar.transform.position);
		// The key joins the hex of 40, 5 and 20, giving seat_S28514; these are the seat's (4, 0.5,
		// 2) each times ten, and the value is the sitter's ID.
		Assert.Equal(1001, NetworkBaseInternal.RoomProperties["seat_S" + 40.ToString("X") + 5.ToString("X") + 20.ToString("X")]);
		Assert.False(avatar.Controller.CanMove);

		seat.UnSeatPlayerAvatar();
		Assert.Equal(new Vector3(1, 0, 1), playerChar.transform.position);
		// Standing up leaves the key in place with the value 0.
		Assert.Equal(0, NetworkBaseInternal.RoomProperties["seat_S" + 40.ToString("X") + 5.ToString("X") + 20.ToString("X")]);
		Assert.True(avatar.Controller.CanMove);
		Assert.Null(avatar.GetLockObject());
	}
}
