/*
 * Serializable pairing of a name with a UnityEvent.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SUnityEvent
{
    public string Name;
    public UnityEvent Event;
}
