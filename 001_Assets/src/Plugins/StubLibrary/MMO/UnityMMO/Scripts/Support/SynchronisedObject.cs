/*
 * Base component holding the object's network channel and its spawn parameters.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("")]
public class SynchronisedObjectBaseInternal : BaseScript {
    public MessageChannel Channel { get; set; }
    public IDictionary<object, object> SpawnParameters { get; set; }
}
