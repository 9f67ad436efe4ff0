/*
 * Registers a GameObject under an id in the NetworkedBehaviour table and runs a delete for it and
 * one for an unregistered id. It then checks that the object is gone and how the instruction
 * serializes and compares.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class InstructionDeleteTests
{
	[Fact]
	public void DeleteDestroysTheNetworkedObjectAndIsSupercededBySameTarget()
	{
		PlayMode.Reset();
		var lamp = new GameObject("Lamp");
		NetworkedBehaviour.Instance.NetworkedBehaviours["guid-lamp"] = lamp;
		var delete = new InstructionDelete("guid-lamp", "floor1");

		delete.Execute();
		new InstructionDelete("guid-unknown", "floor1").Execute();
		// A frame runs before the null check because a Unity Destroy call takes effect only after
		// the current frame.
		PlayMode.Frame();

		Assert.True(lamp == null);
		Assert.Equal("guid-lamp", delete.Serialize());
		// Supersession goes by the second argument: another id on "floor1" counts, while the same
		// id on "floor2" does not.
		Assert.True(delete.IsSupercededBy(new InstructionDelete("other", "floor1")));
		Assert.False(delete.IsSupercededBy(new InstructionDelete("guid-lamp", "floor2")));
	}
}
