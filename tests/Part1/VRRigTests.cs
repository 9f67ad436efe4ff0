using Cinemachine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The VR rig's parts from their Unity messages: the rig detaches itself from where it is spawned (its Cinemachine brain off), and the body simulator puts the feet under the chest.
[Collection("PlayMode")]
public class VRRigTests
{
	[Fact]
	public void RigDetachesAtTheOriginAndFeetFollowTheChest()
	{
		PlayMode.Reset();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		CameraManager.ResetCamera();
		var holder = new GameObject("Player");
		holder.transform.position = new Vector3(5, 0, 5);
		var rig = new GameObject("VR Rig");
		// The rig stays inactive until its parts are set, so Awake runs with the brain child and
		// Chest present.
		rig.SetActive(false);
		// Not keeping world position puts the rig at the holder, (5,0,5); detaching must move it
		// to the origin instead.
		rig.transform.SetParent(holder.transform, false);
		var brain = new GameObject("Eye").AddComponent<CinemachineBrain>();
		brain.transform.SetParent(rig.transform);
		rig.AddComponent<VRDetachOnAwake>();
		var body = rig.AddComponent<VRBodySimulator>();
		body.Chest = new GameObject("Chest").transform;
		rig.SetActive(true);
		Assert.Null(rig.transform.parent);
		Assert.Equal(Vector3.zero, rig.transform.position);
		Assert.False(brain.enabled);
		Assert.Same(body, VRBodySimulator.Instance);
		foreach (var chest in new[] { new Vector3(1, 1.5f, 2), new Vector3(-3, 2, 0) })
		{
			body.Chest.SetPositionAndRotation(chest, Quaternion.Euler(20, 90, 0));
			PlayMode.Run(1);
			// Feet sit 1.218597 below the chest: chest y 1.5 gives feet y 0.281403, and chest y 2
			// gives 0.781403.
			Assert.Equal(chest.y - 1.218597f, body.FeetPosition.y, 4);
			// Feet keep the chest's 90° yaw but drop its 20° pitch.
			Assert.Equal(90f, body.FeetRotation.eulerAngles.y, 2);
			Assert.Equal(0f, body.FeetRotation.eulerAngles.x, 2);
		}
	}
}
