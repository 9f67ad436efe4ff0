using UnityEngine;

// Keeps its camera on a sphere around a target: Yaw and Pitch in degrees, Distance from the point Height above the target.
[AddComponentMenu("")]
public class CameraOrbitBaseInternal : MonoBehaviour {
    public Transform Target;
    public float Height;
    public float Distance = 3f;
    public float MinDistance = 0.6f;
    public float MaxDistance = 8f;
    public float Yaw;
    public float Pitch = 10f;

    public void Apply() {
        if(Target == null)
            return;
        Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);
        Pitch = Mathf.Clamp(Pitch, -30f, 70f);
        var rotation = Quaternion.Euler(Pitch, Yaw, 0);
        transform.rotation = rotation;
        transform.position = Target.position + Vector3.up * Height - rotation * Vector3.forward * Distance;
    }
}
