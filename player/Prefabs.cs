// The client's UI prefabs in their plainest working form. In the Unity editor they are assets under Resources; here the
// player builds each as a blank, inactive object with its component and a blank child for each UI field it references.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public static class Prefabs
{
    public static void Register()
    {
        Resources.Register("Prefabs/NewUI/INTERNAL_UI-Overlay", Blank("INTERNAL_UI-Overlay", typeof(LoadingWinBaseInternal)));
        Resources.Register("Prefabs/NewUI/INTERNAL_EventSystem", Blank("INTERNAL_EventSystem", typeof(EventSystem)));
        Resources.Register("Prefabs/NewUI/INTERNAL_AudioManager", Blank("INTERNAL_AudioManager", typeof(AudioManagerBaseInternal)));
    }

    public static GameObject Blank(string name, Type type)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        Component component = prefab.AddComponent(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = field.FieldType;
            if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || field.GetValue(component) != null)
                continue;
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
            {
                // An asset the prefab references (a mixer, a material, a texture): a blank one.
                if (t.GetConstructor(Type.EmptyTypes) != null) field.SetValue(component, Activator.CreateInstance(t));
                continue;
            }
            bool isObject = t == typeof(GameObject);
            var child = new GameObject(field.Name);
            child.transform.SetParent(prefab.transform);
            field.SetValue(component, isObject ? child : field.FieldType == typeof(Transform) ? child.transform : child.AddComponent(field.FieldType));
        }
        return prefab;
    }
}
