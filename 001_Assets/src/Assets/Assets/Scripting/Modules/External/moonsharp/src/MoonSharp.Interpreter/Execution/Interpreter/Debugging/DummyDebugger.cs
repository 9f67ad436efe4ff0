/*
 * Debugger for the MoonSharp interpreter that caps how many steps a script may run. It always
 * requests a pause and answers every GetAction call with a step-in, counting those calls. It
 * throws a TimeoutException once the count passes MaxCycles. The counter is only cleared by
 * ResetCounter, so that must be called before each new run that should get a fresh budget.
 */
using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Debugging;

namespace App
{
    class CycleLimitDebugger : IDebugger
    {
        int _cycles;

        public void ResetCounter()
        {
            _cycles = 0;
        }

        public DebuggerCaps GetDebuggerCaps()
        {
            return DebuggerCaps.CanDebugSourceCode | DebuggerCaps.CanDebugByteCode;
        }

        public void SetDebugService(DebugService debugService)
        {
        }

        public void SetSourceCode(SourceCode sourceCode)
        {
        }

        public void SetByteCode(string[] byteCode)
        {
        }

        public bool IsPauseRequested()
        {
            // Returning true makes the interpreter stop and ask GetAction what to do, which is how
            // each step is counted.
            return true;
        }

        public bool SignalRuntimeException(ScriptRuntimeException ex)
        {
            return false;
        }

        SourceRef _lastRef;
        public int MaxCycles = 5000;

        public SourceRef LastSourceRef
        {
            get { return _lastRef; }
            set { _lastRef = value; }
        }


        /// <summary>
        /// One shared StepIn action is handed back for every step, so execution continues one step
        /// at a time.
        /// </summary>
        readonly DebuggerAction _action = new DebuggerAction() { Action = DebuggerAction.ActionType.StepIn };

        public DebuggerAction GetAction(int ip, SourceRef sourceref)
        {
            // With MaxCycles at 5000, the 5001st call throws. LastSourceRef is set before the
            // check, so after a timeout it points at the step where the limit was hit.
            _cycles += 1;
            this.LastSourceRef = sourceref;

            if (_cycles > this.MaxCycles)
                throw new TimeoutException("Used too many cycles, terminating.");

            return _action;
        }

        public void SignalExecutionEnded()
        {
        }

        public void Update(WatchType watchType, IEnumerable<WatchItem> items, int stackFrameIndex)
        {
        }

        public List<DynamicExpression> GetWatchItems()
        {
            return _watches;
        }

        List<DynamicExpression> _watches = new List<DynamicExpression>();

        public void RefreshBreakpoints(IEnumerable<SourceRef> refs)
        {
        }
    }
}
