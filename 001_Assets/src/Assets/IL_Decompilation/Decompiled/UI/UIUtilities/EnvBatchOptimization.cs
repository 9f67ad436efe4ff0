/*
 * At Start, statically batches the meshes under this object, using the object itself as the
 * batching root.
 */
using UnityEngine;

[AddComponentMenu("")]
class TryBreakStaticBatchingBaseInternal : MonoBehaviour
{
    public void Start()
    {
        UnityEngine.StaticBatchingUtility.Combine(gameObject);
    }
}
