/*
 * Pairs a script closure with the runtime that registered it, so SShared can queue calls on that
 * runtime.
 */
using MoonSharp.Interpreter;

namespace TeldeVik.Scripting.Client
{
    public class SIPCCallback
    {
        public Closure Function;
        public ScriptingRuntimeBaseInternal Host;
    }
}
