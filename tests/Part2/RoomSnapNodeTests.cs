/*
 * Two plain tests outside the play-mode collection: a snap node's gizmo colour for each hint, and
 * a room setting's events firing only on a change of networked state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RoomSnapNodeTests
{
	[Fact]
	public void SnapNodeGizmoColourFollowsItsHint()
	{
		var node = new GameObject("Node").AddComponent<RoomSnapNodeBaseInternal>();
		var seen = new List<Color>();
		foreach (var hint in new[] { SnapNodeHint.Wall, SnapNodeHint.Floor, SnapNodeHint.Roof })
		{
			node.Hint = hint;
			// Gizmos.color is global, so it is read right after each draw.
			node.OnDrawGizmosSelected();
			seen.Add(Gizmos.color);
		}
		Assert.Equal(new[] { Color.yellow, Color.red, Color.blue }, seen);
	}

	[Fact]
	public void RoomSettingFiresOnlyWhenTheNetworkStateChanges()
	{
		var setting = new RoomSettingBaseInternal { OnActivate = new UnityEngine.Events.UnityEvent(), OnDeactivate = new UnityEngine.Events.UnityEvent() };
		var log = new List<string>();
		setting.OnActivate.AddListener(() => log.Add("on"));
		setting.OnDeactivate.AddListener(() => log.Add("off"));
		setting.SetFromNetwork(true);
		// The repeated true is expected to add no second "on".
		setting.SetFromNetwork(true);
		setting.SetFromNetwork(false);
		Assert.Equal(new[] { "on", "off" }, log);
	}
}
