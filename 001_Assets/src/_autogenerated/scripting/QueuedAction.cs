/*
 * Names the kinds a queued action can have and pairs a delegate with its kind.
 * ActionBinding.Invoke does not run its callback directly: it hands the callback to its runtime's
 * action queue as a Call.
 */
using System;

namespace App
{
    public enum ActionKind
    {
        None,
        Call,
        Broadcast,
        ScriptCoroutine,
        ExecLua,
        ScriptCommand,
        WAIT_SECONDS
    }

    internal class QueuedAction
    {
        public Action TheAction;
        public ActionKind ActionType;
    }

    public class ActionBinding
    {
        public ScriptingRuntimeBaseInternal Runtime;
        public Action Callback;

        public void Invoke()
        {
            Runtime.EnqueueAction(Callback, ActionKind.Call);
        }
    }
}

public enum IndexingMode
{
    Legacy,
    CStandard,
    LuaStandard
}
