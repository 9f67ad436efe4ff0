using System.Collections.Generic;
using App;
using MoonSharp.Interpreter;

// ReSharper disable once CheckNamespace

namespace TeldeVik.Scripting.Scene
{
    public class SPersistence
    {
        public const float TimeBetweenCalls = 15;
        private readonly SScript script;
        private float lastCallTime = -1;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public SPersistence(SScript sScript)
        {
            script = sScript;
        }

        public void UpdateInfo(System.Action onComplete)
        {
            AppBootstrap.RequestActivityInfo(999, delegate (ActivityInfo o)
            {
                if (o.ActivityErrorDescription != null)
                {
    #if UNITY_EDITOR
                    throw new System.FormatException($"Persistence API returned an error: {o.ActivityErrorDescription}, {o.ActivityErrorCode}, {o.ActivityErrorDescriptionLocalised}");
    #else
                    ScriptingRuntimeBaseInternal.ReportFault($"Persistence API returned an error: {o.ActivityErrorDescription}, {o.ActivityErrorCode}, {o.ActivityErrorDescriptionLocalised}");
    #endif
                    return;
                }
                foreach (var items in o.Items)
                {
                    foreach (var item in items.Value)
                    {
                        values[item.Key] = item.Value;
                    }
                }
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        public void UpdateInfo(Closure onComplete)
        {
            UpdateInfo(delegate
            {
                onComplete.Call();
            });
        }


        public string RetrieveValue(string key)
        {
            if (!values.ContainsKey(key)) return null;
            return values[key];
        }

        public void SetValue(string key, string value)
        {
            values[key] = value;
            AppBootstrap.StoreActivityValue(999, key, value);
        }
    }
}
