using System;
using System.Linq;
using UnityEngine;

public static class MiscEditorHelpers
{
    // Adds the component class registered or named typeName that derives from T (the public face of a *BaseInternal class), or T itself where there is none.
    public static T AddDerivedType<T>(GameObject go, string typeName) where T : Component
    {
        var type = ComponentCache.Registrations.TryGetValue(typeName, out var registered) ? registered : AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
            .Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null && typeof(T).IsAssignableFrom(t)) ?? typeof(T);
        return (T)go.AddComponent(type);
    }
}
