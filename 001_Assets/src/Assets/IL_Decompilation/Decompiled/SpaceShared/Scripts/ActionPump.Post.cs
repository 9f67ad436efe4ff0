/*
 * Queues an action and, on first use, starts an executor running ActionPumpEnumerator.
 */
namespace App
{
    partial class ActionPump
    {
        public static void Post(System.Action action)
        {
            lock (pendingActions)
            {
                pendingActions.Enqueue(action);
            }
            // The executor is built only once; later posts just enqueue.
            if (executor == null)
            {
                executor = CoRoutineExecutorBaseInternal.Build("Action Pump");
                executor.RunRoutine(new ActionPumpEnumerator(0));
            }
        }
    }
}
