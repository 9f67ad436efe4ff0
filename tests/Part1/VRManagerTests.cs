using App;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

// The VR manager as VR start-up makes it: it swaps the scene's event system for the VR pointer one (once) and moves the camera rig to the player.
// The controller and headset poses need a device and are not run here.
[Collection("PlayMode")]
public class VRManagerTests
{
	[Fact]
	public void SetupSwapsTheEventSystemOnceAndTheRigMovesToThePlayer()
	{
		PlayMode.Reset();
		var assets = new GameObject("Assets");
		// The holder is inactive, so the registered prefab's EventSystem is never live and
		// FindObjectOfType sees only the instance.
		assets.SetActive(false);
		var vrEvents = new GameObject("INTERNAL_EventSystem VR");
		vrEvents.transform.SetParent(assets.transform);
		vrEvents.AddComponent<EventSystem>();
		Resources.Register("Prefabs/NewUI/INTERNAL_EventSystem VR", vrEvents);
		var flat = new GameObject("EventSystem").AddComponent<EventSystem>();
		var rig = new GameObject("Rig");
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.SetParent(rig.transform);
		cam.AddComponent<Camera>();
		// Lets the camera manager pick up the camera just created.
		CameraManager.ResetCamera();

		VRManager.Instantiate();
		var vr = VRManager.Instance;
		vr.SetupScene();
		PlayMode.Run(1);
		// Unity's == reports a destroyed object as null, which Assert.Null would not do.
		Assert.True(flat == null);
		Assert.Equal(WorldManager.secondaryObject, Object.FindObjectOfType<EventSystem>().gameObject);
		Assert.True(WorldManager.secondaryObject.activeSelf);
		// A second setup must not add another event system.
		vr.SetupScene();
		PlayMode.Run(1);
		Assert.Single(Object.FindObjectsOfType<EventSystem>());
		Assert.True(vr.DisableCameraAfter2ndScene);

		var player = new GameObject("PlayerChar").transform;
		player.position = new Vector3(3, 0, 4);
		VRManager.MoveCameraToPlayer(player);
		// The rig, which is the camera's parent, moves to the player's position.
		Assert.Equal(player.position, rig.transform.position);
	}
}
