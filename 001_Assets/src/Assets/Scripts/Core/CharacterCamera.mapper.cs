/*
 * Drives an orbit camera each frame by turning mouse and keyboard input into yaw, pitch and zoom,
 * which are written to the pivot's local rotation and to the virtual camera's desired distance and
 * height. Update runs its modes in order: a keyboard-and-mouse fly camera, then a Space Navigator
 * mode, then an ALT+right-click focus mode that orbits a raycast hit, then the default orbit
 * around the avatar. Both fly modes switch CameraManager to the fixed camera and freeze the local
 * player's movement until they exit. Static flags hold the mode state, and Awake must run before
 * Update so every reset path can return to the avatar pivot.
 */
using UnityEngine;
using App;

public class CharacterCameraBaseInternal : MonoBehaviour
{
    /// <summary>
    /// When true, the movement keys, Escape and both mouse buttons no longer snap the camera back
    /// to the avatar pivot in the default path.
    /// </summary>
    public static bool CanFollow = false;
    public static bool CanMove = false;

    public bool SpinMode;

    /// <summary>
    /// Update uses these as angles in degrees: yaw and pitch are wrapped into [0, 360) and passed
    /// to Quaternion.Euler for Pivot.
    /// </summary>
    public float RotateX;   //Yaw angular speed
    public float RotateY;   //Pitch angular speed
    /// <summary>
    /// Update only ever sets this to zero, and the final rotation passes 0 for roll.
    /// </summary>
    public float RotateZ;   //Roll angular speed
    /// <summary>
    /// Bounds for Zoom; in focus mode the upper bound is 200 instead of ZoomMax.
    /// </summary>
    public float ZoomMin, ZoomMax;

    /// <summary>
    /// Receives the computed local rotation every frame; if it is null, Update falls back to the
    /// avatar pivot and the normal camera.
    /// </summary>
    public Transform Pivot;
    public DistanceCheckingVirtualCamera Camera;

    public static bool FocusCameraMode;
    /// <summary>
    /// Created on the first ALT+right-click hit as a copy of Pivot parented under _focusPivot, then
    /// reused for later focus targets.
    /// </summary>
    public Transform FocusCameraFocus;
    public float FocusCameraDistance;

    public float RotateXSpeed = 360f; //Degree/sec
    public float RotateYSpeed = 360f; //Degree/sec

    /// <summary>
    /// Distance from the pivot; it is sent to the virtual camera negated.
    /// </summary>
    public float Zoom = 3.4f;
    public float ZoomSpeed = 10f;

    public static FlyCameraModeType FlyCameraMode = FlyCameraModeType.Inactive;
    /// <summary>
    /// Toggled with F4 in keyboard-and-mouse fly mode; while it is set, movement keys and Escape do
    /// not end that mode.
    /// </summary>
    public static bool FlyCameraLocked = false;

    /// <summary>
    /// Flipped by F3 while the Space Navigator mode is active.
    /// </summary>
    public static bool SpaceNavigatorHorizon = false;

    /// <summary>
    /// Pivot as assigned when Awake ran; every exit and reset path restores Pivot to this.
    /// </summary>
    private Transform _avatarPivot;
    private Transform _focusPivot;
    private Transform _targetPivot;

    public static CharacterCameraBaseInternal Instance;

    /// <summary>
    /// Local player's CanMove value saved when a fly mode starts and restored when it ends.
    /// </summary>
    private bool _origCanMove;

    public enum FlyCameraModeType
    {
        Inactive,
        KeyboardAndMouse,
        SpaceNavigator
    }

    public void AltCamUpdate()
    {

    }

    public void Update()
    {
        // Only the normal camera, or a fly mode running on the fixed camera, gets past this point.
        if (CameraManager.CurrentCameraType != CameraType.Normal)
        {
            if (FlyCameraMode != FlyCameraModeType.Inactive && CameraManager.CurrentCameraType == CameraType.FixedCam)
            {
                //Should be available for user to use fly camera in fixed camera mode.
            }
            else
            {
                return;
            }
        }

        if (Pivot == null)
        {
            //Reset Camera when pivot is not founded.
            SpinMode = false;
            FocusCameraMode = false;
            Pivot = _avatarPivot;
            CameraManager.SwitchToCamera(CameraType.Normal, Pivot);
        }

        // Keeps the focus pivot on the hit object with roll removed, so the orbit follows the
        // object if it moves.
        if (FocusCameraMode)
        {
            if (_focusPivot != null)
            {
                if (_targetPivot != null)
                {
                    _focusPivot.transform.position = _targetPivot.transform.position;
                    _focusPivot.transform.eulerAngles = new Vector3(_targetPivot.eulerAngles.x, _targetPivot.eulerAngles.y, 0);
                }
            }
        }

        // Sampled once, so every branch below sees the same button state.
        bool lmb = Input.GetMouseButton(0);
        bool rmb = Input.GetMouseButton(1);

        //For Fly Camera
        if (FlyCameraMode == FlyCameraModeType.KeyboardAndMouse && Input.GetKeyDown(KeyCode.F4))
        {
            // In keyboard-and-mouse fly mode, F4 toggles the lock instead of entering the mode
            // again.
            FlyCameraLocked = !FlyCameraLocked;
            HintManager.ShowNotice("Fly Camera", "Fly Camera is " + (FlyCameraLocked ? "locked" : "unlocked") + ". Press F4 again to toggle.", Constants.NoticeType.Info);
        }
        else if (Input.GetKeyDown(KeyCode.F4) && CameraManager.CurrentCameraType == CameraType.Normal && FlyCameraMode == FlyCameraModeType.Inactive)
        {
            HintManager.ShowNotice("Fly Camera", "Fly Camera is enabled.", Constants.NoticeType.Info);
            FlyCameraMode = FlyCameraModeType.KeyboardAndMouse;
            CameraManager.SwitchToCamera(CameraType.FixedCam);
            // Copies the current view into the fixed camera so switching causes no visible jump.
            CameraManager.FixedTransform.position = CameraManager.MainCamera.transform.position;
            CameraManager.FixedTransform.rotation = CameraManager.MainCamera.transform.rotation;
            _origCanMove = WorldManager.GetLocalPlayer().Controller.CanMove;
            WorldManager.GetLocalPlayer().Controller.CanMove = false;
        }
        else if (Input.GetKeyDown(KeyCode.F3) && CameraManager.CurrentCameraType == CameraType.Normal && FlyCameraMode == FlyCameraModeType.Inactive)
        {
            // Set up the same way as the F4 fly camera, but Escape is the only way out.
            HintManager.ShowNotice("Space Navigator", "Space Navigator camera controls are enabled.", Constants.NoticeType.Info);
            FlyCameraMode = FlyCameraModeType.SpaceNavigator;
            CameraManager.SwitchToCamera(CameraType.FixedCam);
            CameraManager.FixedTransform.position = CameraManager.MainCamera.transform.position;
            CameraManager.FixedTransform.rotation = CameraManager.MainCamera.transform.rotation;
            _origCanMove = WorldManager.GetLocalPlayer().Controller.CanMove;
            WorldManager.GetLocalPlayer().Controller.CanMove = false;
        }
        else if (FlyCameraMode == FlyCameraModeType.KeyboardAndMouse)
        {
            bool flyCameraShouldBeDisabled = Input.GetButtonDown("Horizontal") || Input.GetButtonDown("Vertical") || Input.GetButtonDown("Jump") || Input.GetButtonDown("Fly") || Input.GetKeyUp(KeyCode.Escape);

            // Holding the right button keeps the fly camera, because movement keys steer it while
            // that button is down.
            if (flyCameraShouldBeDisabled && !rmb && !FlyCameraLocked)
            {
                FlyCameraMode = FlyCameraModeType.Inactive;
                SpinMode = false;
                FocusCameraMode = false;
                Pivot = _avatarPivot;
                CameraManager.SwitchToCamera(CameraType.Normal, Pivot);
                WorldManager.GetLocalPlayer().Controller.CanMove = _origCanMove;
            }

            // Checked again because the block above may have just ended the mode.
            if (FlyCameraMode == FlyCameraModeType.KeyboardAndMouse)
            {
                if (rmb)
                {
                    Vector3 dis = (CameraManager.FixedTransform.forward * SWInput.Vertical) + (CameraManager.FixedTransform.right * SWInput.Horizontal) + (CameraManager.FixedTransform.up * SWInput.Depth);

                    // Shift triples the speed; for example, Vertical 1 with Shift held at a
                    // deltaTime of 0.02 moves the camera 0.3 units forward in that frame.
                    Vector3 speed = (Input.GetKey(KeyCode.LeftShift) ? 15f : 5f) * dis * Time.deltaTime;
                    // Mouse Y is inverted into pitch and mouse X is scaled by 1.6 into yaw.
                    Vector3 angle = new Vector3(SWInput.MouseY * -1, SWInput.MouseX * 1.6f, 0) * 40f * Time.deltaTime;

                    if (speed != Vector3.zero)
                    {
                        CameraManager.FixedTransform.position += speed;
                    }

                    if (angle != Vector3.zero)
                    {
                        CameraManager.FixedTransform.eulerAngles += angle;
                    }
                }
            }
            // Returning here skips the orbit, zoom and pivot update below.
            return;
        }
        else if (FlyCameraMode == FlyCameraModeType.SpaceNavigator)
        {
            //Disable Fly Camera
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                FlyCameraMode = FlyCameraModeType.Inactive;
                // Leaving this mode also clears the fly lock.
                FlyCameraLocked = false;
                SpinMode = false;
                FocusCameraMode = false;
                Pivot = _avatarPivot;
                CameraManager.SwitchToCamera(CameraType.Normal, Pivot);
                WorldManager.GetLocalPlayer().Controller.CanMove = _origCanMove;
                HintManager.ShowNotice("Space Navigator", "Space Navigator camera controls are disabled.", Constants.NoticeType.Info);
            }

            if (FlyCameraMode == FlyCameraModeType.SpaceNavigator)
            {
                // Inside this mode, F3 toggles horizon snapping instead of entering it.
                if (Input.GetKeyDown(KeyCode.F3))
                {
                    SpaceNavigatorHorizon = !SpaceNavigatorHorizon;
                    HintManager.ShowNotice("Space Navigator", "Snap to Horizon is " + (SpaceNavigatorHorizon ? "enabled" : "disabled"), Constants.NoticeType.Info);
                }
            }
            return;
        }

        //Default action, if nothing chanegd after this line.
        if (!PointerUiState.IsChatOn())
        {
            // Applied only while chat is off, so typing does not reset the camera.
            if (Input.GetButtonDown("Horizontal") || Input.GetButtonDown("Vertical") || Input.GetButtonDown("Jump") || (lmb && rmb) || Input.GetButtonDown("Fly") || Input.GetKeyUp(KeyCode.Escape))
            {
                if (!CanFollow)
                {
                    RotateZ = 0;
                    SpinMode = false;
                    FocusCameraMode = false;
                    Pivot = _avatarPivot;
                    CameraManager.SwitchToCamera(CameraType.Normal, Pivot);
                }
            }
        }

        if (!UIBaseInternal.CursorInUI)
        {
            // Scrolling up gives a positive axis value, which lowers Zoom and moves the camera
            // closer.
            Zoom += Input.GetAxis("Mouse ScrollWheel") * ZoomSpeed * Time.deltaTime * -1f;
        }

        if (rmb && !lmb)
        {
            // Stays set after the button is released, until a reset path clears it.
            SpinMode = true;
        }

        if (Input.GetMouseButtonDown(1))
        {
            if (Input.GetKey(KeyCode.LeftAlt))
            {//ALT+RMB : Focus Camera
                RaycastHit hit;
                Vector3 originalCamPosition = CameraManager.MainCamera.transform.position;
                // Rays reach 200 units, which matches the focus-mode zoom limit used further down.
                if (Physics.Raycast(CameraManager.MainCamera.ScreenPointToRay(Input.mousePosition), out hit, 200f))
                {
                    FocusCameraMode = true;
                    if (FocusCameraFocus == null)
                    {
                        _focusPivot = new GameObject("Alt Camera Focus Pivot").transform;
                        var act = GameObject.Instantiate(Pivot.gameObject);
                        act.transform.parent = _focusPivot;
                        FocusCameraFocus = act.transform;
                    }

                    // The pivot sits at the hit object's origin with its roll dropped, while the
                    // orbit centre is placed at the exact hit point.
                    _focusPivot.position = hit.transform.position;
                    Vector3 quaPivot = hit.transform.rotation.eulerAngles;
                    _focusPivot.eulerAngles = new Vector3(quaPivot.x, quaPivot.y, 0);

                    FocusCameraFocus.position = hit.point;
                    Vector3 originTarget = hit.point - originalCamPosition;
                    Vector3 eulerOrTarget = Quaternion.LookRotation(originTarget.normalized).eulerAngles;
                    _targetPivot = hit.transform;


                    // Yaw and pitch of the camera-to-hit direction, taken relative to the object's
                    // yaw and pitch, start the orbit close to the old view; for example, a view
                    // yaw of 30 on an object with yaw 10 gives RotateX 20.
                    RotateX = eulerOrTarget.y - quaPivot.y;
                    RotateY = eulerOrTarget.x - quaPivot.x;
                    RotateZ = 0;

                    // Starting at the current camera distance avoids a zoom jump.
                    Zoom = Vector3.Distance(hit.point, originalCamPosition);

                    Pivot = FocusCameraFocus;
                    CameraManager.SwitchToCamera(CameraType.Normal, Pivot);
                }
            }
        }


        if (SpinMode)
        {
            float mouseX = SWInput.MouseX;
            float mouseY = SWInput.MouseY;

            // Ctrl+Shift with the right button pans the focus centre along the camera's up and
            // right axes.
            if (FocusCameraMode && rmb && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
            {//In focus Mode && Press rmb && Press Ctrl && Press Shift
                var moveHandle = CameraManager.MainCamera.transform;
                Pivot.transform.position += moveHandle.up * mouseY * Time.deltaTime * 5f + moveHandle.right * mouseX * Time.deltaTime * 5f;
            }
            else if (rmb && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {//Common SpinMode and Press Ctrl
                RotateX += (mouseX * RotateXSpeed * Time.deltaTime);
                // Wraps the angle, so 350 plus 20 becomes 10.
                RotateX = Mathf.Repeat(RotateX, 360);

                RotateY += (mouseY * RotateYSpeed * Time.deltaTime);
                RotateY = Mathf.Repeat(RotateY, 360);
            }
            else if (rmb && (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)))
            {// Alt : zoom and yaw
                // Moving the mouse up lowers Zoom at a fifth of ZoomSpeed.
                Zoom += mouseY * ZoomSpeed * (-0.2f) * Time.deltaTime;
                RotateX += (mouseX * RotateXSpeed * Time.deltaTime);
                RotateX = Mathf.Repeat(RotateX, 360);
            }
            else if (rmb)
            {
                RotateX += (mouseX * RotateXSpeed * Time.deltaTime);
                RotateX = Mathf.Repeat(RotateX, 360);

                RotateY += (mouseY * RotateYSpeed * Time.deltaTime);
                RotateY = Mathf.Repeat(RotateY, 360);
            }
        }
        else
        {
            RotateZ = 0;
            // Eases back to zero along the shorter arc at 720 degrees per second, so 350 rises
            // toward 360 and does not fall back through 180.
            RotateX = Mathf.MoveTowardsAngle(RotateX, 0, 720f * Time.deltaTime);
            RotateY = Mathf.MoveTowardsAngle(RotateY, 0, 720f * Time.deltaTime);
        }

        Zoom = Mathf.Clamp(Zoom, ZoomMin, FocusCameraMode ? 200.0f : ZoomMax);
        if (null != Camera)
        {
            // Height rises from 0 to 0.45 between ZoomMin and a third of ZoomMax; with ZoomMin 1
            // and ZoomMax 9, Zoom 2 gives 0.225, and any Zoom of 3 or more gives 0.45. In focus
            // mode the height is 0.
            Camera.DesiredHeight = FocusCameraMode ? 0 : Mathf.InverseLerp(ZoomMin, ZoomMax / 3.0f, Zoom) * 0.45f;
            Camera.DesiredDistance = -Zoom;
        }

        // Written as the local rotation, so in focus mode it is relative to the focus pivot's
        // orientation.
        Pivot.localRotation = Quaternion.Euler(RotateY, RotateX, 0);

    }

    void Awake()
    {
        // Whichever instance wakes last becomes Instance.
        Instance = this;
        FocusCameraMode = false;
        _avatarPivot = Pivot;
    }
}
