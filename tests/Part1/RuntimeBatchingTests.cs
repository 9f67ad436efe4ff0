/*
 * Marks two roots with BatchAtRuntimeBaseInternal, runs five frames, and expects exactly one
 * "Preparing for batching; " log per root, compared after sorting since their order is not fixed.
 * The marker component and the batcher's coroutine executor object must both be gone afterwards.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class RuntimeBatchingTests
{
	[Fact]
	public void EachMarkedRootIsBatchedOnceThenTheHelperGoes()
	{
		PlayMode.Reset();
		LogHistory.Clear();
		var a = new GameObject("Rocks");
		var b = new GameObject("Fence");
		a.AddComponent<BatchAtRuntimeBaseInternal>();
		b.AddComponent<BatchAtRuntimeBaseInternal>();
		PlayMode.Run(5);
		var batched = LogHistory.Entries.Select(e => e.Message).Where(m => m.StartsWith("Preparing for batching; ")).ToList();
		Assert.Equal(new[] { "Preparing for batching; Fence", "Preparing for batching; Rocks" }, batched.OrderBy(m => m));
		Assert.Null(a.GetComponent<BatchAtRuntimeBaseInternal>());
		Assert.Null(GameObject.Find("CoRoutine Executor - Runtime Batcher"));
	}
}
