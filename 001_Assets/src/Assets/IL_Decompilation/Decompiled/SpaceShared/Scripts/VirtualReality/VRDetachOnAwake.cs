/*
 * On Awake, disables any Cinemachine brain on this object or its children. It then moves this
 * object to the scene root with an identity transform at the origin.
 */
using Cinemachine;
using UnityEngine;

public class VRDetachOnAwake : MonoBehaviour
{
    public void Awake()
    {
        var brain = GetComponentInChildren<CinemachineBrain>();
        if (brain != null)
        {
            brain.enabled = false;
        }
        transform.parent = null;
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
}
