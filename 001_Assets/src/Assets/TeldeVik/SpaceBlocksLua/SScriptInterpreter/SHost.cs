using System.Linq;
using App;
using MoonSharp.Interpreter;
using TeldeVik.Scripting.Types;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace TeldeVik.Scripting.Scene
{
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SHost
    {
        private readonly SScript script;

        public SHost(SScript sScript)
        {
            script = sScript;
        }

        public void InvokeEvent(string name)
        {
            script.runtime.ExecuteEvent(name);
        }

        public SGameObject ExecutingObject
        {
            get { return new SGameObject(script.runtime.gameObject, script); }
        }

        public void Stop()
        {
            script.runtime.Disable();
        }

        public string Language
        {
            get { return Application.systemLanguage.ToString(); }
        }

        public void InvokeDelayed(Closure c, float delay)
        {
            script.runtime.EnqueueActionDelayed(delegate
            {
                c.Call();
            }, ActionKind.WAIT_SECONDS ,delay);
        }

        public void StartCoroutine(DynValue value)
        {
            script.runtime.ExecuteCoroutine(value);
        }

        public void StartCoroutine(string value)
        {
            script.runtime.ExecuteCoroutine(value);
        }

        public SGameObject GetReference(string name)
        {
            var reference = script.runtime.ObjectReferences.FirstOrDefault(x => x.Name == name);
            if (reference != null && reference.Reference != null)
                return new SGameObject(reference.Reference, script);
            ScriptingRuntimeBaseInternal.ReportFault("Unable to find referenced object in GetReference() call");
            return null;
        }

        public void Evaluate(string script)
        {
            this.script.runtime.CallExecLua(script);
        }
    }
}
