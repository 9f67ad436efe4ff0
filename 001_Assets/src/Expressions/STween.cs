/*
 * Animates a float for a script: LeanTween interpolates from `from` to `to` over `duration` on the
 * runtime's GameObject. Each update queues the callback with the current value on that runtime
 * instead of calling it directly.
 */
using MoonSharp.Interpreter;
using TeldeVik.Scripting.Scene;
using UnityEngine;

namespace TeldeVik.Scripting.Client
{
    public class STween
    {
        private SScript SSHost;

        public STween(SScript sScript)
        {
            SSHost = sScript;
        }

        public void Tween(float from, float to, float duration, Closure callback)
        {
            var host = SSHost.runtime;
            var descr = LeanTween.value(host.gameObject, (f) =>
            {
                host.EnqueueAction(() => callback.Call(f), App.ActionKind.Call);
            }, from, to, duration);
        }
    }
}
