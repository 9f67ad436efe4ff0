/*
 * Checks the task queue's order and per-frame limit for urgent and relaxed items.
 */
using System.Collections.Generic;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class TaskManagerTests
{
	[Fact]
	public void UrgentTasksAllRunInOneFrameRelaxedOnesFiveAtATime()
	{
		PlayMode.Reset();
		TaskManager.Setup();
		var ran = new List<string>();
		for (int i = 0; i < 7; i++)
		{
			int n = i;
			TaskManager.QueueWorkItem(() => ran.Add("relaxed" + n));
		}
		TaskManager.QueueWorkItem(() => ran.Add("urgent"), relaxed: false);
		PlayMode.Frame();
		// The urgent item runs first even though it was queued last, followed by the first four
		// relaxed items in order.
		Assert.Equal(new[] { "urgent", "relaxed0", "relaxed1", "relaxed2", "relaxed3" }, ran);
		PlayMode.Frame();
		// The second frame runs the remaining three relaxed items.
		Assert.Equal(7 + 1, ran.Count);
	}
}
