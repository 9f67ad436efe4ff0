/*
 * Publishes a global instance that, on each LateUpdate while a main camera exists, copies the
 * chest transform's pose and derives a feet pose from it. The feet sit straight below the chest
 * and keep only the chest's yaw.
 */
using UnityEngine;

public class VRBodySimulator : MonoBehaviour
{
    public Transform LeftHand;
    public Transform RightHand;
    public Transform Head;
    public Transform Chest;
    public Transform LeftElbow;
    public Transform RightElbow;
    public static VRBodySimulator Instance;

    internal Vector3 ChestPosition;
    internal Quaternion ChestRotation;
    internal Vector3 FeetPosition;
    internal Quaternion FeetRotation;
    public bool DebugCouldntFindInstance;

    public void Awake()
    {
        // The last simulator to run Awake replaces Instance.
        Instance = this;
        DontDestroyOnLoad(gameObject);
        name = "INTERNAL_" + this.name;
    }

    public void LateUpdate()
    {
        // With no main camera, the cached poses keep their last values.
        if (CameraManager.MainCamera == null) return;
        ChestPosition = Chest.transform.position;
        ChestRotation = Chest.transform.rotation;
        // A chest at (2, 1.5, 3) gives feet at (2, 0.281403, 3).
        FeetPosition = new Vector3(ChestPosition.x, ChestPosition.y - 1.218597f, ChestPosition.z);
        // A chest rotation of (30, 90, 10) gives a feet rotation of (0, 90, 0).
        FeetRotation = Quaternion.Euler(0, ChestRotation.eulerAngles.y, 0);
    }
}
