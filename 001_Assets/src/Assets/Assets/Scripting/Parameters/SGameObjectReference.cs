/*
 * Serializable pairing of a name with a GameObject reference.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SGameObjectReference
{
    public string Name;
    public UnityEngine.GameObject Reference;
}
