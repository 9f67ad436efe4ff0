/*
 * Serializes the component itself to JSON into a hidden field before Unity saves it, and parses
 * that JSON into an object of the same type after loading.
 */
using System;
using MoonSharp.Interpreter;
using UnityEngine;

/// <summary>
/// The true argument turns any reference to this class into a compile error rather than a warning.
/// </summary>
[Obsolete("Do not use this class, yet.", true)]
public class ExternalBehaviour : MonoBehaviour, ISerializationCallbackReceiver
{
    [HideInInspector]
    [SerializeField] string _externalBehaviourInitialisationData;
    public void OnBeforeSerialize()
    {
        // Clearing the field first stops the previous JSON from being nested inside the new JSON,
        // since ToJson also serializes this field.
        _externalBehaviourInitialisationData = "";
        _externalBehaviourInitialisationData = JsonUtility.ToJson(this);
    }
    public void OnAfterDeserialize()
    {
        System.Object returned = JsonUtility.FromJson(_externalBehaviourInitialisationData, this.GetType());
    }
}
