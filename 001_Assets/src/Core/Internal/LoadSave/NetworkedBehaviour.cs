/*
 * Lazily creates one shared instance on first access; it holds a public dictionary of Unity
 * objects keyed by string, filled by callers.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkedBehaviour
{
    private static NetworkedBehaviour _instance;

    public static NetworkedBehaviour Instance
    {
        get { return _instance ?? (_instance = new NetworkedBehaviour()); }
    }

    public readonly Dictionary<string, Object> NetworkedBehaviours = new Dictionary<string, Object>();
}
