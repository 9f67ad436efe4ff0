using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Each scene variable change registers itself on Awake in the static list of changes (nothing in the project reads the list yet).
[Collection("PlayMode")]
public class SerializedChangeTests
{
	[Fact]
	public void AChangeInTheSceneRegistersOnAwake()
	{
		PlayMode.Reset();
		var change = new GameObject("Door.Open").AddComponent<SerializedChange>();
		(change.Name, change.VarType, change.Value) = ("Open", 1, true);
		PlayMode.Run(1);
		// The static list holds the component itself, matched by reference.
		Assert.Contains(change, SerializedChange.Changes);
	}
}
