/*
 * Lets a scene object hand itself to RuntimeBatcher.QueueForBatching and then remove its own
 * marker component. RuntimeBatcher keeps static collections and a host object. Each step of its
 * enumerator pops one root from pendingRoots, combines it with StaticBatchingUtility and yields.
 * Once the stack is empty, it destroys the host and finishes.
 */
using App;
using UnityEngine;

[AddComponentMenu("")]
public class BatchAtRuntimeBaseInternal : MonoBehaviour
{
    public void Start()
    {
        RuntimeBatcher.QueueForBatching(gameObject);
        // Only this component is destroyed; the GameObject stays in place.
        Destroy(this);
    }
}

namespace App
{
    partial class RuntimeBatcher
    {
        private static readonly System.Collections.Generic.List<GameObject> batchTargets = new System.Collections.Generic.List<GameObject>();
        private static readonly System.Collections.Generic.Stack<GameObject> pendingRoots = new System.Collections.Generic.Stack<GameObject>();
        private static GameObject batchHost;

        private sealed class BatchingEnumerator : System.Collections.Generic.IEnumerator<object>
        {
            private int state;
            private object current;

            public BatchingEnumerator(int state)
            {
                this.state = state;
            }

            public bool MoveNext()
            {
                // Any state other than 0 or 1 means the enumerator has finished.
                if (state != 0 && state != 1)
                {
                    return false;
                }
                // State is set to -1 before the work, so an exception from Combine leaves the
                // enumerator ended.
                state = -1;
                if (pendingRoots.Count > 0)
                {
                    // The stack pops the most recently pushed root first, one per step. If A is
                    // pushed and then B, B is combined before A.
                    GameObject root = pendingRoots.Pop();
                    Debug.Log("Preparing for batching; " + root.name);
                    StaticBatchingUtility.Combine(root);
                    current = null;
                    state = 1;
                    return true;
                }
                // This runs when the stack is empty, including on the very first step if nothing
                // was queued.
                UnityEngine.Object.Destroy(batchHost);
                return false;
            }

            public object Current
            {
                get { return current; }
            }

            public void Dispose()
            {
            }

            public void Reset()
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
