/*
 * Calls a Lua closure with the given arguments. If MoonSharp raises an InterpreterException, it
 * sends the tag and message to ReportFault and returns nil instead of throwing. Other exception
 * types still propagate to the caller.
 */
using MoonSharp.Interpreter;

namespace TeldeVik.Scripting.Runtime
{
    public class WorldPermissionExecutor
    {
        public static readonly WorldPermissionExecutor Instance = new WorldPermissionExecutor();

        public DynValue ExecuteLoop(Closure closure, string tag, params object[] args)
        {
            try
            {
                return closure.Call(args);
            }
            catch (InterpreterException e)
            {
                // DecoratedMessage is used when present and falls back to Message when it is null.
                ScriptingRuntimeBaseInternal.ReportFault(tag + ": " + (e.DecoratedMessage ?? e.Message), false);
                return DynValue.Nil;
            }
        }
    }
}

namespace TeldeVik.Scripting.Services
{
}
