/*
 * Keeps one persistent manager for a VR session, with static helpers that move either the local
 * player to the camera rig's root or the root to the player. SetupScene detaches the manager and
 * sets a one-time setup flag. On its first call it also replaces every EventSystem in the scene
 * with a loaded pointer prefab that persists across scenes. Controller poses and movement return
 * fixed neutral values, while the HMD pose reads the main camera's transform. Origin caches the
 * main camera's root transform on first read.
 */
using System.Text;
using App;
using UnityEngine;
using UnityEngine.EventSystems;
using ValviVik.Teldevik.NewUI.VirtualReality;

public class VRManager : MonoBehaviour
{
    public bool ForceBodyRepositioning;
    public bool ForceArmsTransmission;
    public bool DisableCameraAfter2ndScene;
    public static VRManager Instance;
    public bool DebugIsMoving = false;
    public float DebugLeftAxisStrength;
    public float DebugRightAxisStrength;
    private GameObject _eventGO;
    private static Transform _origin;
    public bool SyncCameraWithPlayer;
    private static readonly StringBuilder SPropStrBuilder = new StringBuilder();

    public static void Instantiate()
    {
        // AddComponent runs Awake at once and Awake sets Instance, so this guard keeps repeat
        // calls from creating a second manager.
        if (Instance != null) return;

        GameObject go = new GameObject("INTERNAL__VR Manager");
        DontDestroyOnLoad(go);

        VRManager vrManager = go.AddComponent<VRManager>();
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Applies the same persistence and INTERNAL_ name prefix that the body simulator uses in its
    /// Awake.
    /// </summary>
    static void MarkObjectSafe(GameObject safe)
    {
        DontDestroyOnLoad(safe);
        safe.name = "INTERNAL_" + safe.name;
    }

    private static int _pauseBodySimUntil = 0;
    public static void PauseBodySim()
    {
        // Stores a frame three ahead of now; a call on frame 100 stores 103.
        _pauseBodySimUntil = Time.frameCount + 3;
    }

    internal bool IsMoving
    {
        get
        {
            // The getter clears the debug flag and returns it, so IsMoving reads false.
            DebugIsMoving = false;

            return DebugIsMoving;
        }
    }

    internal Vector2 MovementAxis
    {
        get
        {

            return Vector2.zero;
        }
    }

    public Vector3 LeftControllerPosition
    {
        get { return Vector3.zero; }
    }

    public Quaternion LeftControllerRotation
    {
        get { return Quaternion.identity; }
    }

    public Vector3 RightControllerPosition
    {
        get { return Vector3.zero; }
    }

    public Quaternion RightControllerRotation
    {
        get { return Quaternion.identity; }
    }

    public Vector3 HMDPosition
    {
        // This reads the main camera, so one has to exist when it is called.
        get { return CameraManager.MainCamera.transform.position; }
    }

    public Quaternion HMDRotation
    {
        get { return CameraManager.MainCamera.transform.rotation; }
    }
    
    public void SetupScene()
    {
        transform.parent = null;
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        SetupVirtualReality();

        // Only runs while _eventGO is unset, so later calls keep the pointer EventSystem that
        // already exists.
        if (_eventGO == null)
        {
            // Every existing EventSystem is destroyed so that only the VR one remains. Destroy is
            // deferred to the end of the frame, so for this frame the old and new ones both exist.
            var events = FindObjectsOfType<EventSystem>();
            foreach (var eventSystem in events)
                Destroy(eventSystem.gameObject);

            var go = Instantiate(AssetLoader.Load<GameObject>("Prefabs/NewUI/INTERNAL_EventSystem VR"));
            go.transform.position = Vector3.zero;
            go.SetActive(true);
            _eventGO = go;
            // The object is also stored on WorldManager. The log line reports whether it ended up
            // active.
            WorldManager.secondaryObject = go;
            DontDestroyOnLoad(go);
            Debug.Log("VR Replaced EventSystem with pointer variant " + WorldManager.secondaryObject.activeSelf);
        }
    }

    public static Transform Origin
    {
        get
        {
            // The root is cached on first read. If that cached root is later destroyed, Unity's
            // null comparison makes this resolve it again.
            if (_origin == null)
            {
                _origin = CameraManager.MainCamera.transform.root;
            }
            return _origin;
        }
    }

    public static void TeleportPlayerWithCamera()
    {
        WorldManager.GetLocalPlayer().transform.root.position = Origin.position;
        // Only the yaw is copied, so the player stays upright even if the rig root is tilted.
        WorldManager.GetLocalPlayer().transform.root.rotation = Quaternion.Euler(0, Origin.eulerAngles.y, 0);
    }

    public static void MoveCameraToPlayer()
    {
        Origin.position = WorldManager.GetLocalPlayer().Position;
        Origin.rotation = WorldManager.GetLocalPlayer().Rotation;

        if (VRBodySimulator.Instance != null)
        {
            // Destroying immediately rather than at frame end means the simulator's LateUpdate
            // does not run again this frame.
            DestroyImmediate(VRBodySimulator.Instance.gameObject);
        }
    }

    public static void MoveCameraToPlayer(Transform player)
    {
        Origin.position = player.position;
        Origin.rotation = player.rotation;

        if (VRBodySimulator.Instance != null)
        {
            DestroyImmediate(VRBodySimulator.Instance.gameObject);
        }
        // Unlike the parameterless overload, this one also calls PauseBodySim.
        PauseBodySim();
    }

    public static bool FixWeirdWinMRAndViveBug
    {
        get { return !VRControls.AxisIsJoystick; }
    }

    public void LateUpdate()
    {
        // The branch is entered only when all three conditions are false, and it takes no action.
        if (!SyncCameraWithPlayer &&
            !FixWeirdWinMRAndViveBug &&
            !WantSyncCamera)
        {
            if (IsMoving && UseIsMovingCheck)
            {
            }
        }
    }
    public bool UseIsMovingCheck = true;
    public bool WantSyncCamera;
    public Vector3 LeftHandPosition;
    public Quaternion LeftHandRotation;
    public Vector3 RightHandPosition;
    public Quaternion RightHandRotation;
    public Vector3 HeadPosition;
    public Quaternion HeadRotation;
    private bool _setup = false;

    public Transform DebugHeadTransform;
    public bool DebugUsingViveTeleportHead;
    public bool DebugCantFindPlayer;

    public void Update()
    {
    }

    private bool _vrSetup = false;

    void SetupVirtualReality()
    {
        // Second and later calls only set DisableCameraAfter2ndScene. The first call just records
        // that setup happened.
        if (_vrSetup)
        {
            DisableCameraAfter2ndScene = true;
            return;
        }
        _vrSetup = true;
    }

    public bool MenuVisible
    {
        get
        {

            // Apart from its false initializer, _visible is not assigned anywhere in this class.
            return _visible;
        }
    }

    bool _visible = false;
    private void UpdateVRCamera(Vector3? position = null, Quaternion? orientation = null)
    {
    }
}
