/*
 * Logs in, builds a grounded player from the session's avatar, then feeds keys and buttons frame
 * by frame and reads back the animator's InputMagnitude and IsJump and the character's position.
 * Player assembles the hierarchy while it is inactive and lets five frames pass before returning.
 * GlobalSettings.KeyboardInputSensitivity and AvatarControllerBaseInternal.RunToggleOn are static,
 * so the test sets both back itself.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The local player as the avatar spawner builds it: its controller loop reads the keyboard, moves the character and feeds the animator.
[Collection("PlayMode")]
public class AvatarMovementTests
{
	static (GameObject, Animator) Player()
	{
		Host.Login();
		GlobalSettings.KeyboardInputSensitivity = 0.25f;   // the keyboard speed setting at half: walk 0.125, run 0.5
		// A 100 by 1 by 100 box centred at y -0.5 puts the ground's top at y 0, where the test
		// expects the character to stand.
		var ground = new GameObject("Ground").AddComponent<BoxCollider>();
		ground.size = new Vector3(100, 1, 100);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		var player = new GameObject("PlayerChar");
		// Kept inactive until every component and the avatar ID are set, because Unity starts
		// components only when the object becomes active.
		player.SetActive(false);
		player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		var body = new GameObject("Body");
		body.transform.SetParent(player.transform);
		var animator = body.AddComponent<Animator>();
		// Sets every float and bool the test reads back to a resting value before the avatar
		// starts.
		foreach (var p in new[] { "InputMagnitude", "InputAngle", "FloorAngle", "FlyVertical" }) animator.SetFloat(p, 0);
		foreach (var p in new[] { "IsJump", "IsCrouch", "IsFalling" }) animator.SetBool(p, false);
		body.AddComponent<AvatarAnimatorBaseInternal>().InitialiseOnStartup = true;
		var avatar = player.AddComponent<AvatarComponentBaseInternal>();
		avatar.AvatarID = Session.AvatarID;
		avatar.Controller = player.AddComponent<AvatarControllerBaseInternal>();
		player.SetActive(true);
		PlayMode.Run(5);
		return (player, animator);
	}

	[Fact]
	public void KeysWalkRunAndJumpThePlayerAndFeedTheAnimator()
	{
		var (player, animator) = Player();
		Assert.Equal(0f, player.transform.position.y, 3);
		Input.FeedKeyDown(KeyCode.W);
		PlayMode.Run(10);
		Assert.Equal(0.125f, animator.GetFloat("InputMagnitude"), 3);
		float z = player.transform.position.z;
		Assert.True(z > 0);
		Input.FeedButtonDown("Run");
		PlayMode.Run(10);
		Assert.Equal(0.5f, animator.GetFloat("InputMagnitude"), 3);
		Input.FeedButtonUp("Run");
		Input.FeedKeyDown(KeyCode.LeftControl);
		Input.FeedKeyTap(KeyCode.R);   // Ctrl+R locks running on
		// Control stays held for the frames after the tap, so R is seen while Ctrl is down.
		PlayMode.Run(2);
		Input.FeedKeyUp(KeyCode.LeftControl);
		PlayMode.Run(3);
		Assert.True(AvatarControllerBaseInternal.RunToggleOn);
		// Run is no longer held here, so the magnitude stays at 0.5 only because the toggle is on.
		Assert.Equal(0.5f, animator.GetFloat("InputMagnitude"), 3);
		// The toggle is static and would carry into later tests, so it is cleared before the keys
		// go up.
		AvatarControllerBaseInternal.RunToggleOn = false;
		Input.FeedKeyUp(KeyCode.W);
		PlayMode.Run(3);
		Assert.Equal(0f, animator.GetFloat("InputMagnitude"), 3);
		Input.FeedKeyTap(KeyCode.Space);
		PlayMode.Run(3);
		Assert.True(animator.GetBool("IsJump"));
		// Sensitivity goes back to 0.5 before the last assert, so a failing height check cannot
		// leave it halved for later tests.
		GlobalSettings.KeyboardInputSensitivity = 0.5f;
		// Three frames after the tap, the jump has lifted the character more than 0.4 above the
		// ground.
		Assert.True(player.transform.position.y > 0.4f);
	}
}
