/*
 * At random intervals, turns all eyes by one shared random pitch and yaw from their captured rest
 * rotations.
 */
using UnityEngine;

public class QuickEyeDart : MonoBehaviour
{
    public Transform[] Eyes;
    public float MaxAngle = 4f;
    public float MinInterval = 0.5f;
    public float MaxInterval = 2.5f;
    public bool IsOn = true;
    private Quaternion[] _rest;
    private float _next;

    public void Update()
    {
        if (!IsOn || Eyes == null || Time.time < _next) return;
        // Rest poses are captured once, and again if the array length changes, so darts never
        // build up on one another.
        if (_rest == null || _rest.Length != Eyes.Length)
        {
            _rest = new Quaternion[Eyes.Length];
            for (int i = 0; i < Eyes.Length; i++) if (Eyes[i] != null) _rest[i] = Eyes[i].localRotation;
        }
        // Pitch and yaw are each drawn within plus or minus MaxAngle degrees.
        var dart = Quaternion.Euler(Random.Range(-MaxAngle, MaxAngle), Random.Range(-MaxAngle, MaxAngle), 0f);
        for (int i = 0; i < Eyes.Length; i++) if (Eyes[i] != null) Eyes[i].localRotation = _rest[i] * dart;
        _next = Time.time + Random.Range(MinInterval, MaxInterval);
    }
}
