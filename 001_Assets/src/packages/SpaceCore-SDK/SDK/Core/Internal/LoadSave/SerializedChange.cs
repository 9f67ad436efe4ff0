/*
 * Component that holds a named, typed value and adds every instance to a shared static list when
 * it wakes.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SerializedChange : MonoBehaviour
{
        
    public object Value;

    public string Name;

    public int VarType;

    internal static List<SerializedChange> Changes = new List<SerializedChange>();

    public void Awake()
    {
        Changes.Add(this);
    }
}
