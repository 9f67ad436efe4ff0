/*
 * Enters two overlapping gravity zones by calling their trigger handlers directly, then checks
 * Physics.gravity as the zones are left one by one.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class GravityZoneTests
{
	[Fact]
	public void HighestPriorityZoneSetsGravityAndLeavingAllRestoresIt()
	{
		PlayMode.Reset();
		GravityZoneBaseInternal.ResetScene();
		var low = new GameObject("Low").AddComponent<GravityZoneBaseInternal>();
		low.Priority = 1; low.LocalGravity = new Vector3(0, -2, 0);
		var high = new GameObject("High").AddComponent<GravityZoneBaseInternal>();
		high.Priority = 5; high.LocalGravity = new Vector3(0, 3, 0);
		var player = new GameObject("Player").AddComponent<BoxCollider>();

		high.OnTriggerEnter(player);
		// The low zone is entered after the high one, yet gravity stays at the high zone's (0, 3,
		// 0), so the choice goes by Priority and not by entry order.
		low.OnTriggerEnter(player);
		Assert.Equal(new Vector3(0, 3, 0), Physics.gravity);
		high.OnTriggerExit(player);
		Assert.Equal(new Vector3(0, -2, 0), Physics.gravity);
		low.OnTriggerExit(player);
		// With no zone left, gravity returns to the default of (0, -9.81, 0).
		Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
	}
}
