/*
 * Provides a MonoBehaviour that persists across scene loads for starting coroutines, plus a
 * hand-written enumerator that drains a shared queue of actions once per frame. Build creates a
 * new GameObject that carries the executor, and Awake marks it to survive scene loads. The
 * ActionPump enumerator yields once. On each later step it runs every queued action under a lock
 * on the queue, and it ends as soon as the static executor field is null. The lock only excludes
 * other threads if code that enqueues also locks this same queue object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("")]
public class CoRoutineExecutorBaseInternal : MonoBehaviour
{
    public void Awake()
    {
        // Both calls keep the executor across scene loads. DontDestroyOnLoad acts on root objects,
        // and Build gives the executor a fresh root GameObject.
        DontDestroyOnLoad(this);
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The routine runs on this component, so it stops if this executor is destroyed or its
    /// GameObject is deactivated.
    /// </summary>
    public Coroutine RunRoutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }

    public void SuppressDestroy()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static CoRoutineExecutorBaseInternal Build(string name)
    {
        // For example, Build("Net") creates an object named "CoRoutine Executor - Net". The name
        // only labels the object in the hierarchy.
        var go = new GameObject("CoRoutine Executor - " + name);
        return go.AddComponent<CoRoutineExecutorBaseInternal>();
    }

}

namespace App
{
    partial class ActionPump
    {
        /// <summary>
        /// Every pump instance shares this queue, and the enumerator locks on it while draining.
        /// </summary>
        private static readonly Queue<System.Action> pendingActions = new Queue<System.Action>();
        /// <summary>
        /// While this is null, the pump stops on its next step instead of draining.
        /// </summary>
        private static CoRoutineExecutorBaseInternal executor;

        private sealed class ActionPumpEnumerator : IEnumerator<object>
        {
            private int state;
            private object current;

            public ActionPumpEnumerator(int state)
            {
                this.state = state;
            }

            public bool MoveNext()
            {
                switch (state)
                {
                    // State 0 yields null once, so the first drain happens one step later.
                    case 0:
                        current = null;
                        state = 1;
                        return true;
                    case 1:
                    case 2:
                        // State is set to -1 before any action runs, so an exception thrown by an
                        // action leaves the enumerator finished.
                        state = -1;
                        if (executor == null)
                        {
                            return false;
                        }
                        lock (pendingActions)
                        {
                            while (pendingActions.Count > 0)
                            {
                                System.Action action = pendingActions.Dequeue();
                                // Actions run inside the lock. Another thread that enqueues has to
                                // wait. An action that enqueues on this thread re-enters the lock,
                                // and its new item runs in this same drain.
                                action();
                            }
                        }
                        current = null;
                        state = 2;
                        return true;
                    default:
                        return false;
                }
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
