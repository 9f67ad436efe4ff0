/*
 * Gives scripts a shared value store and cross-script calls. Values and functions keyed by
 * namespace and name live in static dictionaries common to every SShared instance, and each
 * instance stamps its SScript's runtime as host on what it registers. A direct function key holds
 * one callback, and the last registration wins. A broadcast key holds a list. Calls never run
 * inline: they are enqueued on each callback's host with an action kind, and entries with a null
 * host are dropped when reached. ClearAll empties all three stores.
 */
using MoonSharp.Interpreter;
using TeldeVik.Scripting.Scene;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeldeVik.Scripting.Client
{
    public class SShared
    {
        /// <summary>
        /// Static and hidden from scripts, so every script reads and writes the same table through
        /// any SShared instance.
        /// </summary>
        [MoonSharpHidden]
        private static readonly Dictionary<string, DynValue> GlobalData = new Dictionary<string, DynValue>();
        [MoonSharpHidden]
        private static readonly Dictionary<string, SIPCCallback> GlobalFunctions = new Dictionary<string, SIPCCallback>();
        [MoonSharpHidden]
        private static readonly Dictionary<string, List<SIPCCallback>> GlobalBroadcastFunctions = new Dictionary<string, List<SIPCCallback>>();
        /// <summary>
        /// Joins namespace and name into one dictionary key: ns "game", key "score" gives
        /// "game-$%$-score". Setters reject parts containing it, because otherwise ("a-$%$-b", "c")
        /// and ("a", "b-$%$-c") would map to the same key.
        /// </summary>
        [MoonSharpHidden]
        private const string spl = "-$%$-";

        private SScript SSHost;

        public SShared(SScript sScript)
        {
            SSHost = sScript;
        }

        [MoonSharpHidden]
        internal static void ClearAll()
        {
            GlobalData.Clear();
            GlobalFunctions.Clear();
            GlobalBroadcastFunctions.Clear();
        }

        public void SetGlobal(string ns, string key, DynValue value)
        {
            if (ns.Contains(spl) || key.Contains(spl))
            {
                throw new ArgumentException("Namespace or key contains special characters " + spl);
            }
            GlobalData[ns + spl + key] = value;
        }

        /// <summary>
        /// A missing key yields DynValue.Nil rather than throwing, so the script simply sees nil.
        /// </summary>
        public DynValue GetGlobal(string ns, string key)
        {
            if (GlobalData.ContainsKey(ns + spl + key))
            {
                return GlobalData[ns + spl + key];
            }
            else
            {
                return DynValue.Nil;
            }
        }

        public void RegisterFunction(string ns, string func, Closure reference)
        {
            if (ns.Contains(spl) || func.Contains(spl))
            {
                throw new ArgumentException("Namespace or key contains special characters " + spl);
            }
            var key = ns + spl + func;
            // Replaces any earlier registration under this key, including one made by another
            // runtime.
            GlobalFunctions[key] = new SIPCCallback
            {
                Function = reference,
                Host = SSHost.runtime
            };
        }

        public void RegisterBroadcastFunction(string ns, string func, Closure reference)
        {
            if (ns.Contains(spl) || func.Contains(spl))
            {
                throw new ArgumentException("Namespace or key contains special characters " + spl);
            }
            var key = ns + spl + func;
            var newFunc = new SIPCCallback { Function = reference, Host = SSHost.runtime };
            // Duplicates are kept, so the same closure registered twice is queued twice per
            // broadcast.
            if (GlobalBroadcastFunctions.ContainsKey(key))
            {
                GlobalBroadcastFunctions[key].Add(newFunc);
            }
            else
            {
                GlobalBroadcastFunctions[key] = new List<SIPCCallback> { newFunc };
            }
        }

        public void UnregisterBroadcastFunction(string ns, string func, Closure reference)
        {
            if (ns.Contains(spl) || func.Contains(spl))
            {
                throw new ArgumentException("Namespace or key contains special characters " + spl);
            }
            var key = ns + spl + func;
            if (GlobalBroadcastFunctions.ContainsKey(key))
            {
                // Removes every entry holding an equal closure, whatever its host. An emptied list
                // is removed so the key no longer exists.
                var removed = GlobalBroadcastFunctions[key].RemoveAll(r => r.Function.Equals(reference));
                if (GlobalBroadcastFunctions[key].Count == 0)
                {
                    GlobalBroadcastFunctions.Remove(key);
                }
            }
        }

        /// <summary>
        /// Removes only the entries whose host is this instance's current runtime, leaving other
        /// scripts' listeners in place.
        /// </summary>
        public void UnregisterBroadcastFunction(string ns, string func)
        {
            if (ns.Contains(spl) || func.Contains(spl))
            {
                throw new ArgumentException("Namespace or key contains special characters " + spl);
            }
            var key = ns + spl + func;
            if (GlobalBroadcastFunctions.ContainsKey(key))
            {
                var removed = GlobalBroadcastFunctions[key].RemoveAll(IsOwnedByHost);
                if (GlobalBroadcastFunctions[key].Count == 0)
                {
                    GlobalBroadcastFunctions.Remove(key);
                }
            }
        }

        public void CallFunction(string ns, string func, IEnumerable<DynValue> args)
        {
            var key = ns + spl + func;
            if (GlobalFunctions.ContainsKey(key))
            {
                var item = GlobalFunctions[key];
                // A null host is logged as destroyed. Removing the entry makes later calls report
                // the not-found error instead.
                if (item.Host == null)
                {
                    ScriptingRuntimeBaseInternal.LogError("Previously registered function had its host object destroyed: " + ns + "." + func);
                    GlobalFunctions.Remove(key);
                    return;
                }
                // The args enumerable is captured and only turned into an array when the queued
                // action runs, not at call time.
                item.Host.EnqueueAction(() => item.Function.Call(args.ToArray()), App.ActionKind.Call);
            }
            else
            {
                ScriptingRuntimeBaseInternal.LogError("Unable to find globally registered function " + ns + "." + func);
            }
        }

        /// <summary>
        /// Returns how many callbacks were queued, not run. With three entries, one with a null
        /// host, two are queued and 2 is returned.
        /// </summary>
        public int CallBroadcastFunction(string ns, string func, IEnumerable<DynValue> args)
        {
            var key = ns + spl + func;
            bool hasDestroyed = false;
            if (GlobalBroadcastFunctions.ContainsKey(key))
            {
                var count = 0;
                var items = GlobalBroadcastFunctions[key];
                foreach (var item in items)
                {
                    if (item.Host == null)
                    {
                        hasDestroyed = true;
                        continue;
                    }
                    item.Host.EnqueueAction(() => item.Function.Call(args.ToArray()), App.ActionKind.Broadcast);
                    count++;
                }
                if (hasDestroyed)
                {
                    // Pruning waits until after the loop, because removing from the list inside
                    // foreach would throw. It may leave an empty list under the key, and later
                    // broadcasts then return 0.
                    items.RemoveAll(r => r.Host == null);
                }
                return count;
            }
            else
            {
                return 0;
            }
        }

        private bool IsOwnedByHost(SIPCCallback t)
        {
            return t.Host == SSHost.runtime;
        }
    }
}
