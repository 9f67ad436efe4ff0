/*
 * Keeps objects on a moving platform. Each Update records how far this transform moved and turned
 * since the last frame, and LateUpdate adds that same offset and Euler-angle change to each root
 * transform in the list. A root joins the list when one of its colliders enters the trigger with
 * an avatar component or Rigidbody in its children, and leaves it on exit. Enabling or disabling
 * the component empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformZoneBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Holds root transforms, so moving one entry carries its whole hierarchy; the Contains check
    /// keeps each root listed at most once.
    /// </summary>
    private List<Transform> _capturedGameObjects = new List<Transform>();

    protected Vector3 LastPosition;
    protected Vector3 LastRotation;
    private Vector3 PositionDiff;
    private Vector3 RotationDiff;

    public void Update()
    {
        PositionDiff = transform.position - LastPosition;
        LastPosition = transform.position;

        RotationDiff = transform.eulerAngles - LastRotation;
        LastRotation = transform.eulerAngles;
    }

    public void LateUpdate()
    {
        if (PositionDiff != Vector3.zero || RotationDiff != Vector3.zero)
        {
            foreach (var platformToBeMoved in _capturedGameObjects)
            {
                platformToBeMoved.position += PositionDiff;
                platformToBeMoved.eulerAngles += RotationDiff;
            }
        }
    }

    public void OnEnable()
    {
        _capturedGameObjects.Clear();
    }

    public void OnDisable()
    {
        _capturedGameObjects.Clear();
    }

    public void OnTriggerEnter(Collider c)
    {
        var isAvatar = c.GetComponentInChildren<AvatarComponentBaseInternal>() != null;
        var isRigidBody = c.GetComponentInChildren<Rigidbody>() != null;

        if (isRigidBody == false && isAvatar == false)
            return;

        if (_capturedGameObjects.Contains(c.transform.root) == false)
        {
            _capturedGameObjects.Add(c.transform.root);
        }
    }

    public void OnTriggerExit(Collider c)
    {
        var isAvatar = c.GetComponentInChildren<AvatarComponentBaseInternal>() != null;

        if (isAvatar == true)
        {
            // An avatar that leaves is set upright with only its yaw kept, so platform tilt does
            // not stay on it.
            c.transform.root.eulerAngles = new Vector3(0, c.transform.root.eulerAngles.y, 0);
        }

        if (_capturedGameObjects.Contains(c.transform.root) == true)
        {
            var ret = _capturedGameObjects.Remove(c.transform.root);
        }
    }
}
