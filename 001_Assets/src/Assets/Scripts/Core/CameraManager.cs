using UnityEngine;

/// <summary>
/// Owns the mode of the main camera. In FixedCam mode the camera takes the pose of FixedTransform, in FollowCam mode
/// it follows Focus at an offset; in the player modes CharacterCamera drives it.
/// </summary>
public static class CameraManager
{
    private static Camera _mainCamera;
    private static Transform _fixedTransform;
    private static Vector3 _followOffset;
    private static Transform _playerPivot;

    public static CameraType CurrentCameraType { get; private set; } = CameraType.Normal;

    /// <summary>
    /// The transform the camera looks at or follows (the player pivot in player mode), also the depth-of-field focus.
    /// </summary>
    public static Transform Focus { get; set; }

    public static Camera MainCamera
    {
        get
        {
            if (_mainCamera == null)
            {
                _mainCamera = Camera.main;
            }
            return _mainCamera;
        }
        set { _mainCamera = value; }
    }

    public static bool HaveCamera
    {
        get { return MainCamera != null; }
    }

    public static Vector3 CameraPosition
    {
        get { return HaveCamera ? MainCamera.transform.position : Vector3.zero; }
    }

    /// <summary>
    /// The pose the camera takes in FixedCam mode; it also carries the component that moves the camera each frame.
    /// </summary>
    public static Transform FixedTransform
    {
        get
        {
            if (_fixedTransform == null)
            {
                GameObject holder = new GameObject("Fixed Camera Transform");
                Object.DontDestroyOnLoad(holder);
                holder.AddComponent<CameraManagerDriver>();
                _fixedTransform = holder.transform;
                if (HaveCamera)
                {
                    _fixedTransform.position = MainCamera.transform.position;
                    _fixedTransform.rotation = MainCamera.transform.rotation;
                }
            }
            return _fixedTransform;
        }
    }

    public static void SwitchToCamera(CameraType type, Transform target = null, Vector3 offset = default(Vector3))
    {
        Transform fixedTransform = FixedTransform;
        if (type == CameraType.FixedCam && CurrentCameraType != CameraType.FixedCam && HaveCamera)
        {
            // Start from where the camera is, so that it does not jump before the caller places it.
            fixedTransform.position = MainCamera.transform.position;
            fixedTransform.rotation = MainCamera.transform.rotation;
        }

        if (type == CameraType.Normal && target != null)
        {
            _playerPivot = target;
        }

        CurrentCameraType = type;
        Focus = target != null ? target : (type == CameraType.Normal ? _playerPivot : null);
        _followOffset = offset;
        Apply();
    }

    /// <summary>
    /// Gives the camera back to the player after a fixed view.
    /// </summary>
    public static void ReleaseCamera()
    {
        SwitchToCamera(CameraType.Normal, _playerPivot);
    }

    /// <summary>
    /// Back to the player mode with nothing cached, e.g. after a scene change brought a new camera.
    /// </summary>
    public static void ResetCamera()
    {
        _mainCamera = null;
        _playerPivot = null;
        Focus = null;
        _followOffset = Vector3.zero;
        CurrentCameraType = CameraType.Normal;
    }

    public static void SetCameraProperties(float fieldOfView, float nearClipPlane, float farClipPlane)
    {
        if (!HaveCamera)
        {
            return;
        }
        MainCamera.fieldOfView = fieldOfView;
        MainCamera.nearClipPlane = nearClipPlane;
        MainCamera.farClipPlane = farClipPlane;
    }

    private static void Apply()
    {
        if (!HaveCamera)
        {
            return;
        }
        Transform cam = MainCamera.transform;
        if (CurrentCameraType == CameraType.FixedCam)
        {
            cam.position = _fixedTransform.position;
            cam.rotation = _fixedTransform.rotation;
        }
        else if (CurrentCameraType == CameraType.FollowCam && Focus != null)
        {
            cam.position = Focus.position + Focus.rotation * _followOffset;
            Vector3 look = Focus.position - cam.position;
            if (look.sqrMagnitude > 0f)
            {
                cam.rotation = Quaternion.LookRotation(look);
            }
        }
    }

    private sealed class CameraManagerDriver : MonoBehaviour
    {
        public void LateUpdate()
        {
            Apply();
        }
    }
}
