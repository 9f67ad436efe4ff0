using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// A synchronised scroll view takes the position another client sends for its name; a view of another name stays put.
[Collection("PlayMode")]
public class SynchronisedScrollTests
{
	[Fact]
	public void ReceivedPositionMovesOnlyTheNamedScrollView()
	{
		PlayMode.Reset();
		var views = new SynchronisedScrollRectBaseInternal[2];
		for (int i = 0; i < 2; i++)
		{
			var go = new GameObject("Board " + i);
			go.AddComponent<ScrollRect>();
			views[i] = go.AddComponent<SynchronisedScrollRectBaseInternal>();
			views[i].UniqueName = i == 0 ? "Left" : "Right";
		}
		// One frame, so each view starts and finds its ScrollRect.
		PlayMode.Run(1);
		var message = new Dictionary<object, object> { { "Rect", "Left" }, { "X", 0.25f }, { "Y", 0.75f } };
		// Both views get the same message; only the one named "Left" may move.
		foreach (var view in views) view.OnRecieveMessage("SyncScroll_Update", message);
		Assert.Equal(new Vector2(0.25f, 0.75f), views[0].GetComponent<ScrollRect>().normalizedPosition);
		// "Right" keeps its own position.
		Assert.NotEqual(new Vector2(0.25f, 0.75f), views[1].GetComponent<ScrollRect>().normalizedPosition);
	}
}
