/*
 * Pushes a root onto the pending stack; if no batching host exists yet, it creates one and starts
 * the batching routine on it.
 */
using UnityEngine;

namespace App
{
    partial class RuntimeBatcher
    {
        public static void QueueForBatching(GameObject root)
        {
            pendingRoots.Push(root);
            if (batchHost == null)
            {
                CoRoutineExecutorBaseInternal executor = CoRoutineExecutorBaseInternal.Build("Runtime Batcher");
                batchHost = executor.gameObject;
                executor.RunRoutine(new BatchingEnumerator(0));
            }
        }
    }
}
