using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The room-edit floor-plan camera: enabling it stops the player and fixes the camera above the focus; WASD pans the focus
// inside the room's bounds; disabling it lets the player move again.
[Collection("PlayMode")]
public class FloorPlanCameraTests
{
	[Fact]
	public void KeysPanTheFocusInsideTheBoundsWhileThePlayerWaits()
	{
		PlayMode.Reset();
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		var player = new GameObject("PlayerChar");
		var avatar = new GameObject("Player Avatar").AddComponent<AvatarComponentBaseInternal>();
		avatar.transform.SetParent(player.transform);
		avatar.Controller = player.AddComponent<AvatarControllerBaseInternal>();
		WorldManager.RegisterPlayer(player);
		var plan = new GameObject("FloorPlan");
		// Inactive while configured, so enabling it, which stops the player, sees the focus and
		// bounds already set.
		plan.SetActive(false);
		var cam = plan.AddComponent<FloorPlanCamera>();
		cam.Focus = new GameObject("Focus").transform;
		cam.Bounds = new GameObject("Room").AddComponent<BoxCollider>();
		cam.Bounds.size = new Vector3(10, 10, 10);
		cam.DefaultZoom = 8;
		// Edge movement is off, so only the keys pan.
		cam.EdgeMove = false;
		plan.SetActive(true);
		Assert.False(avatar.Controller.CanMove);
		Input.FeedKeyDown(KeyCode.D);
		PlayMode.Run(20);
		float x = cam.Focus.position.x;
		Assert.True(x > 0.5f);
		PlayMode.Run(200);
		Input.FeedKeyUp(KeyCode.D);
		PlayMode.Run(1);
		// A 10-unit box at the origin caps x at 5 (5.01 allows rounding), and x must never fall
		// back.
		Assert.InRange(cam.Focus.position.x, x, 5.01f);
		// The camera sits DefaultZoom (8) above the focus, to three decimals.
		Assert.Equal(cam.Focus.position.y + 8, CameraManager.FixedTransform.position.y, 3);
		plan.SetActive(false);
		Assert.True(avatar.Controller.CanMove);
	}
}
