/*
 * Moves an avatar and keeps its animation and network state in step, either from local input for
 * the player's own avatar or from received updates for other avatars. Initialise starts exactly
 * one of two coroutines: ControllerLoop for the local player or FeedbackLoop for a remote avatar.
 * ControllerLoop turns keys and mouse clicks into CharacterController moves, animator calls and a
 * MoveMode bit set, then calls SyncNetwork to build an outgoing AvatarUpdate. Update sends that
 * update when a send is due and the change is large enough. On remote avatars, ProcessUpdate
 * stores the newest update, and FeedbackLoop consumes it on the next frame to move, rotate and
 * animate the avatar toward it.
 */
using UnityEngine;
using System.Collections;
using App;

[AddComponentMenu("")]
public class AvatarControllerBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Active is compared against Idle, WalkRun and Fly. Only Fly changes behaviour: it turns off
    /// gravity, raises speed and suppresses fall animation. Idle and WalkRun act the same in the
    /// shown code.
    /// </summary>
    public enum State
    {
        Idle,
        WalkRun,
        GuideRun,
        Fly,
        Locked
    }

    /// <summary>
    /// Starts as an empty update rather than null, so FeedbackLoop can read MoveMode and Velocity
    /// before the first network update arrives.
    /// </summary>
    private AvatarUpdate _lastUpdate = new AvatarUpdate();

    public CharacterController Controller;
    public AvatarAnimatorBaseInternal Animator;
    public AvatarComponentBaseInternal Avatar;

    public Vector3 Velocity = Vector3.zero;
    public State Active = State.Idle;
    /// <summary>
    /// Bit set of the flag constants below, sent in every AvatarUpdate. ControllerLoop resets it
    /// each frame to only FLY_FLAG or 0, so jump and crouch bits last for a single frame's sync.
    /// </summary>
    public byte MoveMode = 0;

    /// <summary>
    /// Bits are distinct powers of two, so they combine with OR and are tested with AND, e.g. jump
    /// plus fly gives 0x05.
    /// </summary>
    private byte JUMP_FLAG = 0x01;
    private byte JUMP_HOLD_FLAG = 0x02;
    private byte FLY_FLAG = 0x04;
    private byte CROUCH_FLAG = 0x08;

    /// <summary>
    /// Position, rotation and velocity at the last actual send. SyncNetwork compares against them
    /// to decide whether a new update is significant.
    /// </summary>
    private Vector3 _lastPosition = Vector3.zero;
    private Quaternion _lastRotation = Quaternion.identity;
    private Vector3 _lastVelocity = Vector3.zero;

    public bool IsPlayer { get; set; }
    public bool SendNetworkUpdates { get; set; }

    /// <summary>
    /// Scales both keyboard movement and guide-run speed. At 1, a forward run on the ground moves 1
    /// * 3 * 2 = 6 units per second.
    /// </summary>
    public float MovementSpeedMultiplier = 1f;

    private GameObject _movementCursor;
    public bool CanFly { get; set; }
    public bool CanRun { get; set; }
    public bool CanJump { get; set; }
    public bool CanMove { get; set; }
    public bool CanCrouch { get; set; }
    public bool CanGuideRun { get; set; }

    /// <summary>
    /// Written by ProcessUpdate and read by FeedbackLoop on its next frame. Only the newest update
    /// survives if several arrive between frames.
    /// </summary>
    private AvatarUpdate _pendingUpdate;
    private float _lastUpdateTime;
    /// <summary>
    /// Time after which a remote avatar's animation is reset to idle if no newer update has come.
    /// </summary>
    private float _resetAnimationTime;
    /// <summary>
    /// Target position from the last received update. A zero vector means no position target, and
    /// the loops skip position correction for it.
    /// </summary>
    private Vector3 _movingTowards;
    private Quaternion _rotatingTowards;

    /// <summary>
    /// Mirrors the last nonzero received position, readable by other code.
    /// </summary>
    public Vector3 NetworkTargetLocation = Vector3.zero;

    /// <summary>
    /// Drives a remote avatar from received updates. It replays jump and fly transitions from
    /// MoveMode bits, feeds velocity and ground slope to the animator, and turns and slides the
    /// transform toward the received pose. Simulated gravity is applied while airborne.
    /// </summary>
    private IEnumerator FeedbackLoop()
    {
        float jumpStartTime = 0;

        bool jumping = false;
        bool falling = false;
        bool grounded;
        float fallingTime = 0;

        // The outer loop waits in 0.05 second steps until an animator child exists. It then sets
        // up the controller once before entering the per-frame inner loop.
        while (gameObject != null)
        {
            if (Animator == null)
            {
                Animator = GetComponentInChildren<AvatarAnimatorBaseInternal>();
                yield return new WaitForSeconds(0.05f);
                continue;
            }

            // InitialiseController sets the capsule radius to 0.1 before any Move call.
            Controller = GetComponent<CharacterController>();
            InitialiseController();

            // Helper for direct animations on non-controlled avis
            if (Animator.Animator != null)
            {
                // The feet-cycle component receives this controller and the appearance's height
                // offset, so it can sink the feet by that offset.
                var feetCycle = Animator.Animator.gameObject.AddComponent<AvatarFeetCycleAnimator>();

                feetCycle.Controller = this;

                if (Avatar != null)
                    if (Avatar.Appearance != null)
                        feetCycle.FeetSinkOffset = Avatar.Appearance.HeightOffset;
            }

            // Each pass of this loop is one frame; every branch ends with a yield.
            while (gameObject != null)
            {
                grounded = Controller.isGrounded;

                // Hidden or immobile avatars keep yielding without consuming pending updates.
                // Those updates stay queued until movement resumes.
                if (!CanMove || IsHided)
                {
                    yield return null;
                    continue;
                }

                // Consumes the queued update exactly once and records the pose to move and rotate
                // toward.
                if (_pendingUpdate != null)
                {
                    _lastUpdate = _pendingUpdate;
                    _pendingUpdate = null;
                    _lastUpdateTime = Time.time;
                    // The position arrives as a float array and is turned back into a Vector3, the
                    // reverse of SyncNetwork's ToFloatArray.
                    _movingTowards = Vector3Utils.ArrayToVector(_lastUpdate.Position);
                    if (_movingTowards != Vector3.zero)
                        this.NetworkTargetLocation = _movingTowards;

                    _rotatingTowards = Vector3Utils.ArrayToQuaternion(_lastUpdate.Rotation);

                    // If no update follows within 1.5 seconds, the block below zeroes the animator
                    // so the avatar stops walking in place.
                    _resetAnimationTime = Time.time + 1.5f;
                }

                // Fires once per received update. Pushing the time 99999 seconds ahead keeps it
                // from repeating every frame until the next update resets it.
                if (_resetAnimationTime < Time.time)
                {
                    _resetAnimationTime = Time.time + 99999;
                    if (Animator != null)
                        Animator.ProcessAvatarUpdate(0, 0, 0, 0, false);
                }

                AvatarUpdate update = _lastUpdate;

                // update refers to the same object as _lastUpdate, so clearing the jump bit here
                // stops the same received update from triggering another jump next frame.
                if ((update.MoveMode & JUMP_FLAG) > 0)
                {
                    fallingTime = 0;
                    update.MoveMode &= (byte)~JUMP_FLAG;
                    if (Animator != null)
                        Animator.JumpStart();

                    // Mirrors the local jump: an instant 0.5 unit lift, then 4 units per second
                    // upward for 0.5 seconds, for about 2.5 units in total before gravity takes
                    // over.
                    Controller.Move(new Vector3(0, 0.5f, 0));
                    jumping = true;
                    jumpStartTime = Time.time + 0.5f;
                    yield return null;
                    continue;
                }

                if (jumping)
                {
                    if (jumpStartTime > Time.time)
                        Controller.Move(new Vector3(0, 4f * Time.deltaTime, 0));
                }

                if (grounded && jumping)
                {
                    jumping = false;
                    if (Animator != null)
                        Animator.JumpEnd();
                }

                // Flying
                if ((update.MoveMode & FLY_FLAG) > 0 && Active != State.Fly)
                {
                    // Entering flight lifts the avatar 2 units and pauses this loop for 0.5
                    // seconds, matching the local ControllerLoop so both sides stay at similar
                    // heights.
                    Active = State.Fly;
                    if (Animator != null)
                        Animator.FlyStart();

                    Controller.Move(new Vector3(0, 2f, 0));
                    yield return new WaitForSeconds(0.5f);
                    yield return null;
                    continue;
                }
                else if (Active == State.Fly && (update.MoveMode & FLY_FLAG) == 0)
                {
                    // Leaving flight drops the avatar under full Physics.gravity until it touches
                    // ground. The drop is capped at 5 seconds so a missing floor cannot stall the
                    // loop forever.
                    float endTime = Time.time + 5;
                    while (!Controller.isGrounded && !(Time.time > endTime))
                    {
                        Controller.Move(Physics.gravity * Time.deltaTime);
                        yield return null; 
                    }

                    if (Animator != null)
                        Animator.FlyStop();
                    Active = State.WalkRun;
                    yield return null;
                    continue;
                }

                // Velocity is in the sender's local terms: z is forward speed, x is turn input and
                // y is vertical speed.
                var velocity = Vector3Utils.ArrayToVector(update.Velocity);

                if (grounded)
                {
                    if (Active != State.Fly && falling)
                    {
                        falling = false;

                        if (Animator != null)
                            Animator.FallEnd();

                        yield return new WaitForSeconds(0.3f);
                    }

                    // Casts 3 units down from the capsule centre to measure ground slope for the
                    // animator. With no hit, a slope of 0 is used instead.
                    Vector3 start = Controller.center + Controller.transform.position;

                    RaycastHit hit;
                    if (Physics.Raycast(start, Vector3.down, out hit, 3))
                    {
                        // The ground normal is taken into the avatar's local space, and only its
                        // forward/up components are compared with straight up. Flat ground gives a
                        // normal of (0,1,0) and an angle of 0.
                        Vector3 localHit = Controller.transform.InverseTransformDirection(hit.normal);
                        Vector2 hit2d = new Vector2(localHit.z, localHit.y);

                        float angle = Vector2.Angle(hit2d, new Vector2(0, 1));
                        Vector3 cross = Vector3.Cross(localHit, Controller.transform.forward);

                        // The angle itself is unsigned. The cross product's z sign splits uphill
                        // from downhill, so the animator gets a signed slope.
                        if (cross.z > 0)
                            angle *= -1;

                        if (Animator != null)
                            Animator.ProcessAvatarUpdate(velocity.z / 6f, velocity.x, angle, velocity.y, (update.MoveMode & CROUCH_FLAG) != 0);
                    }
                    else
                    {
                        if (Animator != null)
                            Animator.ProcessAvatarUpdate(velocity.z / 6f, velocity.x, 0, velocity.y, (update.MoveMode & CROUCH_FLAG) != 0);
                    }
                }
                else
                {
                    if (Active != State.Fly && !jumping)
                    {
                        falling = true;
                        if (Animator != null)
                            Animator.FallStart();
                    }

                    if (Animator != null)
                        Animator.ProcessAvatarUpdate(velocity.z / 6f, velocity.x, 0, velocity.y, (update.MoveMode & CROUCH_FLAG) != 0);
                }
                
                // Records whether the avatar turned or moved this frame. If it did neither, the
                // animator is zeroed below so a stationary remote avatar stands idle.
                bool didLook = false;
                if (Animator != null)
                {
                    if (CanMove)
                    {
                        // Turns toward the received rotation at up to 360 degrees per second.
                        // Within 2 degrees it stops turning, avoiding endless tiny corrections.
                        if (Quaternion.Angle(Controller.transform.rotation, _rotatingTowards) > 2f)
                        {
                            didLook = true;
                            Controller.transform.rotation = Quaternion.RotateTowards(Controller.transform.rotation, _rotatingTowards, 360 * Time.deltaTime);
                        }

                        if (!Vector3Utils.InRange(_movingTowards, Vector3.zero, 0.1f))
                        {
                            // Snaps straight to the target when it is more than 15 units away. It
                            // also snaps when the sender reports nearly zero speed but the avatar
                            // is still more than 0.05 units off.
                            if (!Vector3Utils.InRange(Controller.transform.position, _movingTowards, 15f) || (velocity.magnitude < 0.1f && !Vector3Utils.InRange(Controller.transform.position, _movingTowards, 0.05f)))
                            {
                                didLook = true;
                                Controller.transform.position = _movingTowards;
                            }

                            if (!Vector3Utils.InRange(Controller.transform.position, _movingTowards, 0.05f))
                            {
                                didLook = true;
                                // Otherwise it slides at the sender's forward plus vertical speed.
                                // With a velocity z of 6, it closes 6 units per second toward the
                                // target.
                                Controller.transform.position = Vector3.MoveTowards(Controller.transform.position, _movingTowards, (Mathf.Abs(velocity.z) + Mathf.Abs(velocity.y)) * Time.deltaTime);
                            }
                        }

                        Vector3 gravity = Active != State.Fly ? new Vector3(0, -1 * 1, 0) : Vector3.zero;

                        if (Active != State.Fly && !Controller.isGrounded)
                        {
                            // Per-frame fall distance of constant acceleration: g/2 * (t² -
                            // (t-dt)²). With the default gravity of -9.81 and dt 0.02, the first
                            // frame drops about 0.002 units. The drop is clamped at 1 unit per
                            // frame.
                            fallingTime += Time.deltaTime;
                            float accel = (fallingTime * fallingTime) - ((fallingTime - Time.deltaTime) * (fallingTime - Time.deltaTime));
                            float speed = accel * Physics.gravity.y / 2f;
                            gravity = new Vector3(0, speed < -1 ? -1 : speed, 0);
                            var forward = Controller.Move(gravity);
                        }
                        else
                        {
                            fallingTime = 0;
                        }
                    }
                }

                // Uses the crouch bit even when idle, so a crouching remote avatar stays crouched
                // while standing still.
                if (!didLook)
                {
                    if (Animator != null)
                        Animator.ProcessAvatarUpdate(0, 0, 0, 0, update != null && (update.MoveMode & CROUCH_FLAG) != 0);
                }

                //one frame
                yield return null;
            }
        }
    }

    /// <summary>
    /// Reads local input each frame for the player's avatar: guide-run clicks, jump, fly, crouch,
    /// run and keyboard movement. It moves the CharacterController, drives the animator and keeps
    /// Velocity and MoveMode current for SyncNetwork.
    /// </summary>
    private IEnumerator ControllerLoop()
    {
        while (gameObject != null)
        {
            if (Animator == null)
            {
                Animator = GetComponentInChildren<AvatarAnimatorBaseInternal>();
                yield return new WaitForSeconds(0.05f);
                continue;
            }

            Controller = GetComponent<CharacterController>();
            InitialiseController();

            if (Animator.Animator != null)
            {
                var feetCycle = Animator.Animator.gameObject.AddComponent<AvatarFeetCycleAnimator>();

                feetCycle.Controller = this;

                if (Avatar != null)
                    if (Avatar.Appearance != null)
                        feetCycle.FeetSinkOffset = Avatar.Appearance.HeightOffset;
            }

            // State kept across frames of the inner loop; it resets only if the outer loop runs
            // setup again.
            float jumpStartTime = 0;

            bool jumping = false;
            bool falling = false;
            bool grounded = false;

            Vector3 dragStartLocation = Vector3.zero;
            Quaternion dragStartRotation = Quaternion.identity;

            // Guide-run speed in units per second, computed when a guide-run starts.
            float holdingToRun = 0;
            bool shouldRun = false;
            bool shouldCrouch = false;

            float fallingTime = 0;
            // Time of the last left-right chord steer. A mouse release within 0.3 seconds of it is
            // not treated as a guide-run click.
            float lookingWithMouse = -1f;

            while (gameObject != null)
            {
                // Also waits for the avatar and its appearance, because SyncNetwork reads the
                // avatar's ID and name.
                if (!CanMove || Avatar == null || Avatar.Appearance == null)
                {
                    yield return null;
                    continue;
                }

                bool changedState = false;

                if (CanMove && !UIBaseInternal.InputFieldFocused)
                {
                    // Clears last frame's jump, hold and crouch bits and keeps only the fly bit
                    // that reflects Active.
                    MoveMode = Active == State.Fly ? FLY_FLAG : (byte)0;

                    // TOGGLE ANIMATION SYSTEMS (DEV)
                    if (Input.GetKeyUp(KeyCode.T))
                        if (Application.isEditor)
                            Animator.UsingRootMotion = !Animator.UsingRootMotion;
                }
                else
                {
                    // While a text field has focus, input is ignored, but the outgoing update is
                    // still refreshed each frame with the current pose.
                    SyncNetwork(changedState);
                    yield return null;
                    continue;
                }

                float fwrd = SWInput.Vertical;
                float left = SWInput.Horizontal;

                // Running needs permission, world support, and either the Run button held or the
                // Ctrl+R run lock.
                shouldRun = (CanRun && WorldManager.IsRunEnabled() && (Input.GetButton("Run") || RunToggleOn));

                float updown = SWInput.Depth;

                // Crouch is held with C. It is ignored while flying, while Left Alt is down, or
                // while the cursor is over UI.
                shouldCrouch = (Active != State.Fly && Input.GetKey(KeyCode.C) && !Input.GetKey(KeyCode.LeftAlt) && !UIBaseInternal.CursorInUI);

                bool redirected;
                // Repeats when a guide-run is cut short by a new click. No frame passes before the
                // repeat, so the same mouse release is read again and becomes the new destination.
                do
                {
                    redirected = false;
                    grounded = Controller.isGrounded;

                    // A guide-run starts only on a left-button release outside flight, with the
                    // pointer not captured and click-to-walk enabled.
                    if (Active != State.Fly && !PointerUiState.IsPointerCaptured() && CanGuideRun)
                        if (Input.GetMouseButtonUp(0))
                            if (lookingWithMouse < (Time.time - 0.3f))
                            {
                                Ray ray = CameraManager.MainCamera.ScreenPointToRay(Input.mousePosition);
                                RaycastHit hit;
                                int mask = -513;

                                if (Physics.Raycast(ray, out hit, 200, mask))
                                    if (hit.collider != null)
                                        if (hit.collider.gameObject.layer != 11)
                                        {
                                            dragStartLocation = hit.point;
                                            // The target is flattened to the avatar's current
                                            // height, so the turn and distance ignore height
                                            // differences.
                                            dragStartLocation = new Vector3(dragStartLocation.x, Controller.transform.position.y, dragStartLocation.z);

                                            MovementCursor.SetActive(true);
                                            MovementCursor.transform.position = (Vector3.up * 1.5f) + hit.point;
                                            // The avatar first turns toward the target at 100
                                            // degrees per second. Within 2 degrees it snaps with
                                            // LookAt and then walks.
                                            dragStartRotation = Quaternion.LookRotation((dragStartLocation - Controller.transform.position).normalized);
                                            // Both axes must be exactly zero: fwrd <= 0 with fwrd
                                            // >= 0 means fwrd is 0, and the same holds for left.
                                            // Any movement key cancels the guide-run.
                                            while (fwrd <= 0 && left >= 0 && left <= 0 && fwrd >= 0 && CanGuideRun && CanMove)
                                            {
                                                fwrd = SWInput.Vertical;
                                                left = SWInput.Horizontal;
                                                yield return null;

                                                if (Input.GetMouseButtonUp(0))
                                                {
                                                    MovementCursor.SetActive(false);
                                                    redirected = true;
                                                    break;
                                                }

                                                if (Mathf.Abs(Quaternion.Angle(dragStartRotation, Controller.transform.rotation)) < 2)
                                                {
                                                    Controller.transform.LookAt(dragStartLocation);
                                                    yield return null;
                                                    break;
                                                }
                                                else
                                                {
                                                    Quaternion rot = Quaternion.RotateTowards(Controller.transform.rotation, dragStartRotation, 100 * Time.deltaTime);
                                                    Controller.transform.rotation = rot;
                                                    SyncNetwork();
                                                }
                                            }
                                            if (!redirected)
                                            {
                                                // fwrd is 0 here, so the walk multiplier is 1. With
                                                // running allowed this gives 2 * 3 *
                                                // MovementSpeedMultiplier, i.e. 6 units per second
                                                // at a multiplier of 1, or 1.5 when walking.
                                                holdingToRun = GetSpeed(CanRun && WorldManager.IsRunEnabled(), false, fwrd < 0 ? 0.8f : 1f) * 3f * MovementSpeedMultiplier;
                                                float guideStartTime = Time.time;
                                                // Time limit equal to the straight-line travel time.
                                                // At 6 units per second, a target 12 units away
                                                // allows 2 seconds, so a blocked path ends the walk
                                                // instead of looping forever.
                                                float guideDuration = Vector3.Distance(dragStartLocation, transform.position) / holdingToRun;

                                                // Walks until within 1.3 units, until the time limit
                                                // passes, until a key is pressed, or until
                                                // click-to-walk or movement is switched off.
                                                while (!Vector3Utils.InRange(dragStartLocation, Controller.transform.position, 1.3f) && Time.time < (guideStartTime + guideDuration) && fwrd <= 0 && left >= 0 && left <= 0 && fwrd >= 0 && CanGuideRun && CanMove)
                                                {
                                                    fwrd = SWInput.Vertical;
                                                    left = SWInput.Horizontal;

                                                    if (!CanMove)
                                                        yield return null;

                                                    if (Input.GetMouseButtonUp(0))
                                                    {
                                                        MovementCursor.SetActive(false);
                                                        redirected = true;
                                                        break;
                                                    }

                                                    var forward = Controller.Move(Controller.transform.TransformDirection(Vector3.forward) * holdingToRun * Time.deltaTime);

                                                    // Also moves the controller down by the same
                                                    // distance each frame; collision stops that move at
                                                    // the ground beneath.
                                                    var gravity = Controller.Move(Controller.transform.TransformDirection(Vector3.down) * holdingToRun * Time.deltaTime);

                                                    // Reported as forward speed only, so the local and
                                                    // remote animators both see z / 6, which is 1 for a
                                                    // running guide-run.
                                                    Velocity = Vector3.forward * holdingToRun;

                                                    if (Animator != null)
                                                        Animator.ProcessAvatarUpdate(Velocity.z / 6f, Velocity.x, 0, Velocity.y, false);
                                                    SyncNetwork();

                                                    yield return null;
                                                }

                                                // A redirected walk keeps the cursor visible and
                                                // goes straight back to the do loop with the new
                                                // target.
                                                if (!redirected)
                                                {
                                                    MovementCursor.SetActive(false);

                                                    SyncNetwork();
                                                    dragStartLocation = Vector3.zero;
                                                    dragStartRotation = Quaternion.identity;
                                                }
                                            }
                                        }
                            }
                } while (redirected);

                // Jumping
                if (CanJump && Input.GetButtonDown("Jump") && grounded && Active != State.Fly)
                {
                    // A jump forces an immediate sync, so the one-frame jump bit reaches other
                    // clients before the next frame clears it.
                    changedState = true;
                    MoveMode |= JUMP_FLAG;
                    MoveMode |= JUMP_HOLD_FLAG;

                    fallingTime = 0;

                    if (Animator != null)
                        Animator.JumpStart();

                    // A 0.5 unit lift, then 4 units per second upward while jumpStartTime is
                    // ahead. The hold bit is set on those frames.
                    Controller.Move(new Vector3(0, 0.5f, 0));
                    jumping = true;
                    jumpStartTime = Time.time + 0.5f;
                    SyncNetwork(changedState);
                    yield return null;
                    continue;
                }

                if (jumping)
                {
                    if (jumpStartTime > Time.time)
                    {
                        MoveMode |= JUMP_HOLD_FLAG;
                        Controller.Move(new Vector3(0, 4f * Time.deltaTime, 0));
                    }
                }

                if (grounded && jumping)
                {
                    jumping = false;
                    if (Animator != null)
                        Animator.JumpEnd();
                }

                // Flying
                if (CanFly && WorldManager.IsFlyEnabled())
                    if (Input.GetButton("Fly") || updown > 0.01f)
                        if (Active != State.Fly)
                        {
                            // Holding Fly or any upward depth input above 0.01 starts flight. The
                            // 2 unit lift and 0.5 second wait match FeedbackLoop's entry.
                            changedState = true;
                            MoveMode |= FLY_FLAG;
                            Active = State.Fly;
                            if (Animator != null)
                                Animator.FlyStart();

                            Controller.Move(new Vector3(0, 2f, 0));
                            yield return new WaitForSeconds(0.5f);
                            SyncNetwork(changedState);
                            yield return null;
                            continue;
                        }

                // Touching ground while flying ends flight automatically and returns to Idle after
                // a 0.3 second pause.
                if (Active == State.Fly && grounded)
                {
                    changedState = true;
                    MoveMode &= (byte)~FLY_FLAG;
                    if (Animator != null)
                        Animator.FlyStop();

                    yield return new WaitForSeconds(0.3f);
                    Active = State.Idle;
                }
                else if (Active == State.Fly && (Input.GetButtonDown("Fly") || !CanFly))
                {
                    // Pressing Fly again, or losing fly permission, drops the avatar under gravity
                    // for up to 5 seconds before walking resumes.
                    changedState = true;
                    MoveMode &= (byte)~FLY_FLAG;
                    float endTime = Time.time + 5;
                    while (!Controller.isGrounded && !(Time.time > endTime))
                    {
                        Controller.Move(Physics.gravity * Time.deltaTime);
                        yield return null;
                    }

                    if (Animator != null)
                        Animator.FlyStop();
                    Active = State.WalkRun;
                }
                else
                {
                    // Turn and vertical input are divided by the user's keyboard sensitivity
                    // setting; forward input is not.
                    left /= GlobalSettings.KeyboardInputSensitivity;
                    updown /= GlobalSettings.KeyboardInputSensitivity;

                    // While the chord is held, the avatar walks forward and steers toward the
                    // camera's heading. A 60 degree gap gives left = -0.5.
                    if (SWInput.LeftRightChord)
                    {
                        fwrd = 1;
                        var look = CameraManager.MainCamera.transform.eulerAngles;
                        var avatar = Controller.transform.eulerAngles;
                        float difference = Mathf.DeltaAngle(look.y, avatar.y);
                        left = -(difference / 120f);
                        lookingWithMouse = Time.time;
                    }

                    // Scales input by 3, the multiplier and GetSpeed. Forward walking gives z = 1
                    // * 3 * 0.5 = 1.5; reversing gives -1 * 3 * 0.4 = -1.2; flying gives 12.
                    var localLookDirection = new Vector3(left, updown, fwrd) * 3f * MovementSpeedMultiplier * GetSpeed(shouldRun, shouldCrouch, fwrd < 0 ? 0.8f : 1f);
                    // x is replaced by a turn rate. Full input gives 35, which Rotate below turns
                    // into 35 * 3.5 = 122.5 degrees per second.
                    localLookDirection.x = left * 35f;

                    if (grounded)
                    {
                        if (Active != State.Fly && falling)
                        {
                            falling = false;
                            if (Animator != null)
                                Animator.FallEnd();

                            yield return new WaitForSeconds(0.3f);
                        }

                        // The crouch bit is only set when grounded, and it is cleared again next
                        // frame by the MoveMode reset.
                        if (shouldCrouch)
                            MoveMode |= CROUCH_FLAG;

                        Vector3 start = Controller.center + Controller.transform.position;

                        RaycastHit hit;
                        if (Physics.Raycast(start, Vector3.down, out hit, 3))
                        {
                            Vector3 localHit = Controller.transform.InverseTransformDirection(hit.normal);
                            Vector2 hit2d = new Vector2(localHit.z, localHit.y);

                            float angle = Vector2.Angle(hit2d, new Vector2(0, 1));
                            Vector3 cross = Vector3.Cross(localHit, Controller.transform.forward);

                            if (cross.z > 0)
                                angle *= -1;

                            if (Animator != null)
                                Animator.ProcessAvatarUpdate(localLookDirection.z / 6f, localLookDirection.x, angle, localLookDirection.y, shouldCrouch);
                        }
                        else
                        {
                            if (Animator != null)
                                Animator.ProcessAvatarUpdate(localLookDirection.z / 6f, localLookDirection.x, 0, localLookDirection.y, shouldCrouch);
                        }
                    }
                    else
                    {
                        if (Active != State.Fly && !jumping)
                        {
                            falling = true;
                            if (Animator != null)
                                Animator.FallStart();
                        }

                        if (Animator != null)
                            Animator.ProcessAvatarUpdate(localLookDirection.z / 6f, localLookDirection.x, 0, localLookDirection.y, false);
                    }

                    // Caclulate movement direction 
                    var gravity = Active == State.Fly ? Vector3.zero : new Vector3(0, -1 * 1, 0);
                    // The same clamped free-fall step as in FeedbackLoop. On ground a constant -1
                    // is applied each frame, and flying applies none.
                    if (Active != State.Fly && !Controller.isGrounded)
                    {
                        fallingTime += Time.deltaTime;
                        float accel = (fallingTime * fallingTime) - ((fallingTime - Time.deltaTime) * (fallingTime - Time.deltaTime));
                        float speed = accel * Physics.gravity.y / 2f;
                        gravity = new Vector3(0, speed < -1 ? -1 : speed, 0);
                    }
                    else
                        fallingTime = 0f;

                    if (Animator != null)
                    {
                        // Without root motion the controller turns and moves the avatar itself.
                        // With root motion only gravity is applied here.
                        if (!Animator.UsingRootMotion)
                        {
                            Controller.transform.Rotate(0, localLookDirection.x * Time.deltaTime * 3.5f, 0);

                            var forward = Controller.Move(((transform.forward * localLookDirection.z) + (Vector3.up * localLookDirection.y)) * Time.deltaTime + gravity);
                        }
                        else
                        {
                            var forward = Controller.Move(gravity);
                        }
                    }

                    // If reversing walk only
                    if (fwrd < 0 && localLookDirection.z > 0)
                        localLookDirection.z *= -1;

                    // The vector fed to the animator is also what SyncNetwork sends, so remote
                    // avatars animate from the same numbers.
                    Velocity = localLookDirection;
                }
                // Sent right away only when a jump or fly change happened this frame; otherwise
                // the update just waits for Update's timed send.
                SyncNetwork(changedState);

                //one frame
                yield return null;
            }

            Debug.Log("Finished Controller Loop");
        }
    }

    /// <summary>
    /// Crouching on foot always gives 0.4. Otherwise ground speed is 2 running or 0.5 walking, and
    /// flight is 4. The result is multiplied by walkMultiplier, which callers pass as 0.8 when
    /// moving backward, e.g. a reverse walk gives 0.4.
    /// </summary>
    private float GetSpeed(bool run, bool crouch, float walkMultiplier)
    {
        if (crouch && Active != State.Fly)
            return 0.4f;

        return (Active != State.Fly ? (run ? 2 : 0.5f) : 4) * walkMultiplier;
    }

    private AvatarUpdate _outUpdate;
    private bool _outUpdateSignificant = false;
    private float _nextNetworkSyncTime;

    /// <summary>
    /// Always rebuilds the outgoing update from the current pose, then marks it significant if it
    /// moved more than 0.05 units, turned more than 1 degree, or changed velocity by more than
    /// 0.01. A forced call sends at once, but only when SendNetworkUpdates is on, and starts a new
    /// send interval.
    /// </summary>
    public void SyncNetwork(bool force = false)
    {
        var update = new AvatarUpdate();
        AvatarComponentBaseInternal avatar = Avatar;
        update.AvatarID = avatar.AvatarID;
        update.Username = avatar.Username;
        update.Title = avatar.Title;
        update.Position = Vector3Utils.ToFloatArray(transform.position);
        update.Rotation = Vector3Utils.ToFloatArray(transform.rotation);
        update.MoveMode = MoveMode;
        update.Velocity = Vector3Utils.ToFloatArray(Velocity);

        _outUpdate = update;
        // Compared against the last sent values, not last frame's, so slow drift still becomes
        // significant once it adds up.
        _outUpdateSignificant = Vector3Utils.InRange(transform.position, _lastPosition, 0.05f) == false || Quaternion.Angle(_lastRotation, transform.rotation) > 1f || Vector3Utils.InRange(_lastVelocity, Velocity, 0.01f) == false;

        if (force)
        {
            if (SendNetworkUpdates)
            {
                _lastPosition = transform.position;
                _lastRotation = transform.rotation;
                _lastVelocity = Velocity;

                NetworkBaseInternal.SendAvatarUpdate(update);

                float duration = NextUpdateDuration();
                _nextNetworkSyncTime = Time.time + duration;
            }
        }
    }

    /// <summary>
    /// Sends less often as more avatars are loaded: 0.25 seconds for up to 10, 1 second for 11 to
    /// 25, 2 seconds for 26 to 50, and 5 seconds above 50. With 30 avatars this gives 2.
    /// </summary>
    private static float NextUpdateDuration()
    {
        float duration = 0.25f;

        if (WorldManager.avatarComponents.Count > 10)
            duration = 1f;

        if (WorldManager.avatarComponents.Count > 25)
            duration = 2f;

        if (WorldManager.avatarComponents.Count > 50)
            duration = 5f;

        return duration;
    }
    /// <summary>
    /// Narrows the capsule to 0.1 radius; both loops call this once their CharacterController is
    /// found.
    /// </summary>
    public void InitialiseController()
    {
        if (Controller != null)
            Controller.radius = 0.1f;
    }

    /// <summary>
    /// Handles the Ctrl+R run lock and the timed network send. An update built by SyncNetwork is
    /// sent only after the interval has passed and only if it was significant. The sent update is
    /// then dropped, so it cannot be sent twice.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.R))
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                RunToggleOn = !RunToggleOn;
                HintManager.InternalAlertDisplayNotice("Run lock " + (RunToggleOn == false ? "disabled" : "enabled"), "Running toggled hit CTRL+R to toggle again", Constants.NoticeType.Info);
            }

        if (SendNetworkUpdates && _outUpdate != null)
        {
            if (Time.time > _nextNetworkSyncTime)
                if (_outUpdateSignificant)
                {
                    float duration = NextUpdateDuration();
                    _nextNetworkSyncTime = Time.time + duration;

                    _lastPosition = transform.position;
                    _lastRotation = transform.rotation;
                    _lastVelocity = Velocity;

                    NetworkBaseInternal.SendAvatarUpdate(_outUpdate);
                    _outUpdate = null;
                }
        }
    }

    /// <summary>
    /// Static, so the run lock is shared by every controller instance and persists for the session.
    /// </summary>
    public static bool RunToggleOn = false;

    /// <summary>
    /// Created on first use from the loaded asset and reused afterwards; guide-run shows and hides
    /// it.
    /// </summary>
    public GameObject MovementCursor
    {
        get
        {
            if (_movementCursor == null)
            {
                _movementCursor = Instantiate(AssetLoader.Load<GameObject>("MouseClick/PositionShadow"));
            }

            return _movementCursor;
        }
    }

    /// <summary>
    /// Only stores the update. FeedbackLoop applies it on its next frame while movement is allowed
    /// and the avatar is not hidden.
    /// </summary>
    public void ProcessUpdate(AvatarUpdate update)
    {
        _pendingUpdate = update;
    }

    /// <summary>
    /// Enables every ability except crouch, whose flag stays false. Click-to-walk comes from the
    /// saved preference.
    /// </summary>
    public void Start()
    {
        CanMove = true;
        CanFly = true;
        CanJump = true;
        CanRun = true;
        CanGuideRun = GetClickToWalk();
    }

    /// <summary>
    /// Must be called once to start movement; without it neither loop runs. Only the player's own
    /// avatar sends network updates.
    /// </summary>
    public void Initialise(bool asPlayer, AvatarComponentBaseInternal avatar)
    {
        IsPlayer = asPlayer;
        Avatar = avatar;

        SendNetworkUpdates = IsPlayer;

        if (IsPlayer)
            StartCoroutine(ControllerLoop());
        else
            StartCoroutine(FeedbackLoop());
    }

    /// <summary>
    /// Pauses FeedbackLoop only; ControllerLoop does not read it.
    /// </summary>
    public bool IsHided = false;

    // Set By User

    public static bool GetClickToWalk()
    {
        // The preference defaults to 1, so click-to-walk is on until the user turns it off.
        if (PlayerPrefs.GetInt("space.avatar.clicktowalk", 1) != 1)
            return false;

        return true;
    }

    /// <summary>
    /// Saves the choice and applies it at once to the local avatar's controller when there is one,
    /// so no restart is needed.
    /// </summary>
    public static void SetClickToWalk(bool on)
    {
        PlayerPrefs.SetInt("space.avatar.clicktowalk", on == false ? 0 : 1);

        if (WorldManager.GetLocalAvatar() != null)
            if (WorldManager.GetLocalAvatar().Controller != null)
                WorldManager.GetLocalAvatar().Controller.CanGuideRun = on;
    }
}
