using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A gesture's cutscene camera: while it runs, the camera sits on the cutscene's camera child, takes its FOV from the child's scale and focuses on the focus child; then the player camera comes back, focused on the player.
[Collection("PlayMode")]
public class CutsceneCameraTests
{
	[Fact]
	public void TheCameraFollowsTheCutsceneChildThenReturnsToThePlayer()
	{
		PlayMode.Reset();
		CameraManager.ResetCamera();
		var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		Session.AvatarID = 1001;
		var player = new GameObject("PlayerChar");
		player.AddComponent<AvatarComponentBaseInternal>().enabled = false;
		player.GetComponent<AvatarComponentBaseInternal>().AvatarID = 1001;
		WorldManager.RegisterPlayer(player);
		var cutscene = new GameObject("Cutscene");
		cutscene.AddComponent<Animation>().clip = new AnimationClip();
		var shot = new GameObject("Cam").transform;
		(shot.parent, shot.localPosition, shot.localScale) = (cutscene.transform, new Vector3(3, 2, 1), new Vector3(40, 40, 40));
		new GameObject("Focus").transform.parent = cutscene.transform;

		foreach (bool npc in new[] { false, true })   // the player's own gesture, then one an NPC joins
		{
			var effect = new GameObject("Bow").AddComponent<AvatarEffectBaseInternal>();
			// The NPC's gesture waits to be started by TriggerNPCEntry.
			effect.ManualStart = npc;
			effect.SpawnParameters = new System.Collections.Generic.Dictionary<object, object> { { 0, 1001 }, { 1, "items/97/bow.bundle" } };
			var movement = new GameObject("Shot").AddComponent<AvatarEffectCameraMovementBaseInternal>();
			movement.transform.SetParent(effect.transform);
			(movement.LegacyAnimationClip, movement.ChildName, movement.FocusName, movement.EndTime) = (cutscene, "Cam", "Focus", 0.5f);
			if (npc) effect.TriggerNPCEntry(new GameObject("Guide").transform);
			PlayMode.Run(3);
			Assert.Equal(CameraType.FixedCam, CameraManager.CurrentCameraType);
			Assert.Equal(new Vector3(3, 2, 1), CameraManager.FixedTransform.position);
			Assert.Equal((40f, "Focus"), (camera.fieldOfView, CameraManager.Focus.name));

			// The effect destroys itself after EndTime, and the camera returns to the player.
			Assert.True(PlayMode.RunUntil(() => effect == null, 120));
			Assert.Equal((CameraType.PlayerCam, player.transform), (CameraManager.CurrentCameraType, CameraManager.Focus));
			// Put back to 60 so the second round shows that 40 comes from the child again.
			camera.fieldOfView = 60;
		}
	}
}
