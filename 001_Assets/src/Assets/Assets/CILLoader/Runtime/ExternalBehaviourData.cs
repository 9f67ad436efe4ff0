/*
 * Component that only holds an array of Unity object references.
 */
using System;
using UnityEngine;

public class ExternalBehaviourData : MonoBehaviour
{
    public UnityEngine.Object[] Objects;
}
