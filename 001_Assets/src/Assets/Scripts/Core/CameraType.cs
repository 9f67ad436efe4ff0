/// <summary>
/// Mode of the main camera (see CameraManager). Declared in the global namespace: it is a different enum from
/// UnityEngine.CameraType, and global-namespace callers with "using UnityEngine;" bind to this one.
/// </summary>
public enum CameraType
{
    None,
    /// <summary>The player camera, driven by CharacterCamera around its pivot.</summary>
    Normal,
    PlayerCam = Normal,
    /// <summary>Placed by code through CameraManager.FixedTransform.</summary>
    FixedCam,
    /// <summary>Follows a target at an offset, looking at it.</summary>
    FollowCam,
    AvatarCam,
    FocusCam,
    OrbitCam
}
