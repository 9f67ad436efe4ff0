/*
 * Serializable named wrapper around any Unity object that reports the object's type name and
 * offers typed views of it. The views are the text of a TextAsset, or new SGameObject or SMaterial
 * wrappers. Each view returns null when the object is of another kind.
 */
using System;
using MoonSharp.Interpreter;
using UnityEngine;
using UnityEngine.Events;

using TeldeVik.Scripting;
using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;

[Serializable]
public class SResource
{
    public string Name;
    public UnityEngine.Object Object;

    /// <summary>
    /// This field is private and not marked SerializeField, so Unity does not save it. After
    /// loading it stays null until SetHost is called.
    /// </summary>
    SScript _host;

    public SResource()
    { }

    public SResource(SScript host)
    {
        _host = host;
    }

    internal void SetHost(SScript host)
    {
        _host = host;
    }

    public string Type
    {
        get
        {
            // Unity's overloaded == also treats a destroyed object as null here.
            if (Object == null) return "Null";
            return Object.GetType().Name;
        }
    }
    
    public string AsText
    {
        get
        {
            if (Object is TextAsset)
            {
                return ((TextAsset)(Object)).text;
            }
            return null;
        }
    }

    public SGameObject AsGameObject
    {
        get
        {
            if (Object is UnityEngine.GameObject)
            {
                // A new wrapper is built on every read, so two reads return distinct SGameObject
                // instances that share the current host.
                return new SGameObject(Object as GameObject, _host);
            }
            return null;
        }
    }

    public SMaterial AsMaterial
    {
        get
        {
            if (Object is UnityEngine.Material)
            {
                return new SMaterial(Object as Material);
            }
            return null;
        }
    }
}
