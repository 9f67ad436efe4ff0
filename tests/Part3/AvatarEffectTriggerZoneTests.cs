using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// An avatar-effect zone placed in a region turns its collider into a trigger on start, so avatars walk through it.
[Collection("PlayMode")]
public class AvatarEffectTriggerZoneTests
{
	[Fact]
	public void ZoneColliderBecomesATriggerOnStart()
	{
		PlayMode.Reset();
		var zone = new GameObject("Zone");
		var box = zone.AddComponent<BoxCollider>();
		// The collider is added first so the zone finds it when it starts.
		zone.AddComponent<AvatarEffectTriggerZoneBaseInternal>();
		PlayMode.Run(1);
		Assert.True(box.isTrigger);
	}
}
