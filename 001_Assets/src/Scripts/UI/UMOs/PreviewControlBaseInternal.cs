using UnityEngine;

// Base of the windows that preview an avatar or item: the camera orbits the target; dragging turns it, the wheel zooms.
[AddComponentMenu("")]
public class PreviewControlBaseInternal : MonoBehaviour {
    public float RotateSpeed = 4f;
    public float ZoomSpeed = 2f;

    protected CameraOrbitBaseInternal Orbit;
    private bool _ownsOrbit;

    // orbit null: an orbit is added to the main camera (and removed by DisposalCameraOrbit). The camera starts yaw degrees
    // round from the target's front, looking at heightFactor of its height.
    public void InitCameraOrbit(GameObject target, float height, CameraOrbitBaseInternal orbit, float yaw = 180f, float heightFactor = 0.6f,
        float minDistance = 0.6f, float maxDistance = 8f) {
        DisposalCameraOrbit();
        _ownsOrbit = orbit == null;
        Orbit = orbit != null ? orbit : CameraManager.MainCamera.gameObject.AddComponent<CameraOrbitBaseInternal>();
        Orbit.Target = target.transform;
        Orbit.Height = height * heightFactor;
        Orbit.MinDistance = minDistance;
        Orbit.MaxDistance = maxDistance;
        Orbit.Distance = height * 1.5f;
        Orbit.Yaw = target.transform.eulerAngles.y + yaw;
        Orbit.Apply();
    }

    public void DisposalCameraOrbit() {
        if(_ownsOrbit && Orbit != null)
            Destroy(Orbit);
        Orbit = null;
        _ownsOrbit = false;
    }

    // The target moved: the camera follows it.
    public void TargetUpdate() {
        if(Orbit != null)
            Orbit.Apply();
    }

    public void PreviewUpdate() {
        if(Orbit == null)
            return;
        if(Input.GetMouseButton(0)) {
            Orbit.Yaw += Input.GetAxis("Mouse X") * RotateSpeed;
            Orbit.Pitch -= Input.GetAxis("Mouse Y") * RotateSpeed;
        }
        Orbit.Distance -= Input.GetAxis("Mouse ScrollWheel") * ZoomSpeed;
        Orbit.Apply();
    }
}
