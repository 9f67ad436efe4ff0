using UnityEngine;

public class DynamicCamera : MonoBehaviour {

    //target for the camera
    public Transform mainTarget;
    private Vector3 idealPosition;
    public enum CameraMode { VelocityTracking, TargetTracking, Down, Up, Right, Left, Forward, Back, Overhead, Beneath, ManualAbsolute, ManualRelative, ManualRelativeNoY };
    public enum MoveMode { Instant, Linear, Angular };
    public enum RotationMode { Instant, Interpolated };

    [System.Serializable]
    public class ModeSettings {
        public Transform trackingTarget;
        public CameraMode cameraMode = CameraMode.Forward;
        public bool targetInFrame = true;
        public Vector3 manualAngle = Vector3.Normalize(Vector3.forward);
        //used for ManualRelativeNoY
        public float IdealTargetHeight = 5;
    }
    [System.Serializable]
    public class MoveSettings {
        public float minimumDistance;
        public float maximumDistance;
        public MoveMode movementMode = MoveMode.Angular;
        public float idealDistance = 10f;
        public float lowerDerivation = 2.5f;
        public float upperDerivation = 5f;
        public float moveSpeed = 1f;
        public RotationMode rotationMode = RotationMode.Interpolated;
        public float rotationSpeed = 1f;
    }
    public ModeSettings modeSettings;
    public MoveSettings movementSettings;

    private bool runtime;

    void Start() {
        //warning for target not being set
        if (mainTarget == null) {
            Debug.Log("Warning: No target is set for the camera to follow. " + 
                "The camera will inactive until this is set.");
        }
        runtime = true;
    }

    void FixedUpdate() {
        //failsafe for target not being set
        if (mainTarget == null)
            return;
        //additional failsafe for camera targets itself situations
        else if (mainTarget == transform) {
            Debug.Log("Warning: The camera can not look at itself. Resetting Main Target to null");
            return;
        }
        if (BaseScript.IsCameraSuppressed) {
            return;
        }
        //seting safeguard variables, gives us an automatic failsafe reset
        SetVariables();
        //different mode chosen, sets the ideal position, camera mode setter does some failsafes, might not be necessary
        switch (modeSettings.cameraMode) {
            case CameraMode.ManualAbsolute:
                Manual();
                break;
            case CameraMode.ManualRelativeNoY:
                ManualRelativeNoY();
                break;
            case CameraMode.ManualRelative:
                ManualRelative();
                break;
            case CameraMode.Overhead:
                DownForward();
                break;
            case CameraMode.Beneath:
                UpForward();
                break;
            case CameraMode.Forward:
                Forward();
                break;
            case CameraMode.Back:
                Backward();
                break;
            case CameraMode.Right:
                Right();
                break;
            case CameraMode.Left:
                Left();
                break;
            case CameraMode.Up:
                Up();
                break;
            case CameraMode.Down:
                Down();
                break;
            case CameraMode.VelocityTracking:
                VelocityFollow();
                break;
            case CameraMode.TargetTracking:
                Tracking();
                break;
        }
        //sets the camera position based on its parameters, also has a failsafe for parameter setting
        Approach();
        LookAtTarget();
    }
    //sets the safeguard limitations on the camera
    void SetVariables() {
        //resets values to a failsafe 
        if (GetMovementSpeed() < 0) {
            SetMovementSpeed(0);
            Debug.Log("Warning: Found movement speed below zero. Resetting to zero.");
        }
        if (GetIdealDistance() < 0) {
            SetIdealDistance(0);
            Debug.Log("Warning: Found idealDistance of less than zero. Resetting to zero.");
        }
        if (GetUpperDerivation() < 0) {
            SetUpperDerivation(0);
            Debug.Log("Warning: Upper derivation is negative. Resetting to zero.");
        }
        if (GetLowerDerivation() < 0) {
            SetLowerDerivation(0);
            Debug.Log("Warning: Lower derivation is negative. resetting to zero.");
        }
        if (GetLowerDerivation() > GetIdealDistance()) {
            SetLowerDerivation(GetIdealDistance());
            Debug.Log("Warning: Lower derivation larger than ideal distance. Resetting to equal ideal distance.");
        }
        movementSettings.minimumDistance = GetIdealDistance() - GetLowerDerivation();
        movementSettings.maximumDistance = GetIdealDistance() + GetUpperDerivation();
    }
    //the camera should always look at its target
    void LookAtTarget() {
        Quaternion lookAt = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        //all the different camera modes and different offsets to the look at angle, this should be done naturally,
        //but was not for some strange reason.
        if (GetTargetInFrame() && transform.position != mainTarget.position) {
            Vector3 up = mainTarget.up;
            Vector3 dest = mainTarget.position - transform.position;
            Vector3 right_offset = dest + up;
            right_offset = right_offset.normalized;
            lookAt = Quaternion.LookRotation(dest, right_offset);
        } else {
            switch (modeSettings.cameraMode) {
                case CameraMode.Forward:
                    lookAt = Quaternion.LookRotation(mainTarget.forward, mainTarget.up);
                    break;
                case CameraMode.Right:
                    lookAt = Quaternion.LookRotation(mainTarget.right, mainTarget.up);
                    break;
                case CameraMode.Left:
                    lookAt = Quaternion.LookRotation(-1 * mainTarget.right, mainTarget.up);
                    break;
                case CameraMode.Back:
                    lookAt = Quaternion.LookRotation(-1 * mainTarget.forward, mainTarget.up);
                    break;
                case CameraMode.Up:
                    lookAt = Quaternion.LookRotation(mainTarget.up, -1 * mainTarget.forward);
                    break;
                case CameraMode.Down:
                    lookAt = Quaternion.LookRotation(-1 * mainTarget.up, -1 * mainTarget.forward);
                    break;
                case CameraMode.Overhead:
                    lookAt = Quaternion.LookRotation(-1 * mainTarget.up + mainTarget.forward, mainTarget.up);
                    break;
                case CameraMode.Beneath:
                    lookAt = Quaternion.LookRotation(mainTarget.up + mainTarget.forward, mainTarget.up);
                    break;
                case CameraMode.TargetTracking:
                    lookAt = Quaternion.LookRotation(modeSettings.trackingTarget.position - transform.position, mainTarget.up);
                    break;
                case CameraMode.VelocityTracking:
                    lookAt = Quaternion.LookRotation(mainTarget.GetComponent<Rigidbody>().velocity + mainTarget.forward, mainTarget.up);
                    break;
                case CameraMode.ManualAbsolute:
                    lookAt = Quaternion.LookRotation(modeSettings.manualAngle, Vector3.up);
                    break;
                case CameraMode.ManualRelative:
                case CameraMode.ManualRelativeNoY:
                    lookAt = Quaternion.LookRotation(relativeManual, mainTarget.up);
                    break;
            }
        }
        //different rotation modes, instant sets the rotation, interpolated follows it behind
        switch (movementSettings.rotationMode) {
            case RotationMode.Instant:
                transform.rotation = lookAt;
                break;
            case RotationMode.Interpolated:
                if (runtime)
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookAt, Time.deltaTime * movementSettings.rotationSpeed);
                else
                    transform.rotation = lookAt;
                break;
        }
    }
    //fail safe to bound camera to between zero and target distance
    //has its own dedicated function because the camera approach will overshoot between the target and ideal position
    void SetBounds() {
        float currentDistance = Vector3.Distance(transform.position, mainTarget.position);
        Vector3 currentDirection = transform.position - mainTarget.position;
        currentDirection = currentDirection.normalized;
        if (currentDistance < movementSettings.idealDistance - movementSettings.lowerDerivation) {
            Vector3 desiredDirection = (transform.position - mainTarget.position).normalized;
            transform.position = desiredDirection * (movementSettings.idealDistance - movementSettings.lowerDerivation) + mainTarget.position;
        } else if (currentDistance > movementSettings.idealDistance + movementSettings.upperDerivation) {
            Vector3 desiredDirection = (transform.position - mainTarget.position).normalized;
            transform.position = desiredDirection * (movementSettings.idealDistance + movementSettings.upperDerivation) + mainTarget.position;
        }
    }
    //move methods
    //lerps the value
    void LinearApproach() {
        transform.position = Vector3.Lerp(transform.position, idealPosition, movementSettings.moveSpeed * Time.deltaTime);
    }
    //moves toward the target position following the arc of an ellipse
    void AngularApproach() {
        transform.position = Vector3.Slerp(transform.position, idealPosition, movementSettings.moveSpeed * Time.deltaTime);
    }
    //sets the value
    void InstantApproach() {
        transform.position = idealPosition;
    }
    //both the movement type switch from instant to lerp to slerp and the SetBounds() call
    void Approach() {
        switch (movementSettings.movementMode) {
            case MoveMode.Instant:
                InstantApproach();
                break;
            case MoveMode.Linear:
                LinearApproach();
                break;
            case MoveMode.Angular:
                AngularApproach();
                break;
        }
        SetBounds();
    }
    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, idealPosition);
        if (runtime)
            return;
        if (mainTarget == null)
            return;
        SetVariables();
        //different mode chosen, sets the ideal position, camera mode setter does some failsafes, might not be necessary
        switch (modeSettings.cameraMode) {
            case CameraMode.ManualAbsolute:
                Manual();
                break;
            case CameraMode.ManualRelativeNoY:
                ManualRelativeNoY();
                break;
            case CameraMode.ManualRelative:
                ManualRelative();
                break;
            case CameraMode.Overhead:
                DownForward();
                break;
            case CameraMode.Beneath:
                UpForward();
                break;
            case CameraMode.Forward:
                Forward();
                break;
            case CameraMode.Back:
                Backward();
                break;
            case CameraMode.Right:
                Right();
                break;
            case CameraMode.Left:
                Left();
                break;
            case CameraMode.Up:
                Up();
                break;
            case CameraMode.Down:
                Down();
                break;
            case CameraMode.VelocityTracking:
                VelocityFollow();
                break;
            case CameraMode.TargetTracking:
                Tracking();
                break;
        }
        //sets the camera position based on its parameters, also has a failsafe for parameter setting
        InstantApproach();
        LookAtTarget();
    }
    //camera mode methods
    //set camera position to a specified absolute vector
    void Manual() {
        modeSettings.manualAngle = modeSettings.manualAngle.normalized;
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * modeSettings.manualAngle;
        } else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * modeSettings.manualAngle;
        }
    }


    Vector3 relativeManual;
    void ManualRelativeNoY() {
        modeSettings.manualAngle = modeSettings.manualAngle.normalized;

        Vector3 my_pos = transform.position;
        Quaternion my_rot = transform.rotation;

        transform.position = modeSettings.manualAngle;
        transform.rotation = Quaternion.identity;
        transform.RotateAround(Vector3.zero, transform.forward, GetPrimaryTarget().eulerAngles.z);
        transform.RotateAround(Vector3.zero, transform.right, GetPrimaryTarget().eulerAngles.x);
        transform.RotateAround(Vector3.zero, transform.up, GetPrimaryTarget().eulerAngles.y);

        relativeManual = transform.position;

        transform.position = my_pos;
        transform.rotation = my_rot;

        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * relativeManual;
        }
        else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * relativeManual;
        }

        idealPosition.y = mainTarget.position.y + modeSettings.IdealTargetHeight;

        //if looking down from a skyward position, no obstructions from on top
        RaycastHit hit;
        const int layerMask = ~((1 << 2) | (1 << 8) | (1 << 11));
        if (Physics.Raycast(idealPosition + new Vector3(0, modeSettings.IdealTargetHeight, 0),Vector3.down,out hit, modeSettings.IdealTargetHeight, layerMask)){
            idealPosition = hit.point + new Vector3(0, 2, 0); //2 being an arbitrary number just to get the camera higher
        }
    }

    void ManualRelative() {
        modeSettings.manualAngle = modeSettings.manualAngle.normalized;

        Vector3 my_pos = transform.position;
        Quaternion my_rot = transform.rotation;

        transform.position = modeSettings.manualAngle;
        transform.rotation = Quaternion.identity;
        transform.RotateAround(Vector3.zero, transform.forward, GetPrimaryTarget().eulerAngles.z);
        transform.RotateAround(Vector3.zero, transform.right, GetPrimaryTarget().eulerAngles.x);
        transform.RotateAround(Vector3.zero, transform.up, GetPrimaryTarget().eulerAngles.y);

        relativeManual = transform.position;

        transform.position = my_pos;
        transform.rotation = my_rot;

        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * relativeManual;
        }
        else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * relativeManual;
        }
    }

    //a diagonal offest from the target position
    void DownForward() {
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * (mainTarget.forward + -1 * mainTarget.up).normalized;
        } else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * (mainTarget.forward + -1 * mainTarget.up).normalized;
        }
    }
    //a diagonal offest from the target position
    void UpForward() {
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * (mainTarget.forward + mainTarget.up).normalized;
        } else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * (mainTarget.forward + mainTarget.up).normalized;
        }
    }
    //front and back are mallet, not directional
    void Forward() {
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * mainTarget.forward;
        } else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * mainTarget.forward;
        }
    }
    void Backward() {
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position + movementSettings.idealDistance * mainTarget.forward;
        } else {
            idealPosition = mainTarget.position - movementSettings.idealDistance * mainTarget.forward;
        }
    }
    //left and right are mallet, not directional
    void Right() {
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * mainTarget.right;
        } else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * mainTarget.right;
        }
    }
    void Left() {
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position + movementSettings.idealDistance * mainTarget.right;
        } else {
            idealPosition = mainTarget.position - movementSettings.idealDistance * mainTarget.right;
        }
    }
    //up and down are mallet, not directional
    void Up() {
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * mainTarget.up;
        } else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * mainTarget.up;
        }
    }
    void Down() {
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position + movementSettings.idealDistance * mainTarget.up;
        } else {
            idealPosition = mainTarget.position - movementSettings.idealDistance * mainTarget.up;
        }
    }
    //tracks an object other than itself, or the target
    void Tracking() {
        //checks to ensure that the tracking target is set, and that it is not the primary target or the dynamicCamera object
        //if these checks fail, does a forward camera mode
        if (GetTrackingTarget() == null) {
            Debug.Log("Warning: Tracking Target must be set in order to use TargetTracking mode. Resetting to Forward mode.");
            SetCameraMode(CameraMode.Forward);
            return;
        } else if (GetTrackingTarget() == GetPrimaryTarget()) {
            Debug.Log("Warning: Tracking Target and Main Target can not be set to the same transform in TargetTracking mode. Resetting to Forward mode.");
            SetCameraMode(CameraMode.Forward);
            return;
        } else if (GetTrackingTarget() == transform) {
            Debug.Log("Warning: Tracking target can not be this DynamicCamera. Resetting to Forward mode.");
            SetCameraMode(CameraMode.Forward);
            return;
        }
        if (GetTargetInFrame()) {
            idealPosition = mainTarget.position - movementSettings.idealDistance * (
                modeSettings.trackingTarget.position - mainTarget.position).normalized;
        } else {
            idealPosition = mainTarget.position + movementSettings.idealDistance * (
                modeSettings.trackingTarget.position - mainTarget.position).normalized;
        }
    }

    //a target tracking script, but bases itself upon a velocity rather than the target position
    void VelocityFollow() {
        //perfom a check to ensure target has a rigidbody component, if not reset to forward mode
        if (mainTarget.GetComponent<Rigidbody>() == null) {
            Debug.Log("Warning: Main Target has no rigidbody, unable to operate in VelocityTracking mode " +
                "without rigidbody. Resetting to Forward mode.");
            modeSettings.cameraMode = CameraMode.Forward;
            return;
        }
        if (GetTargetInFrame()) {
            //follow the target by moincg in its velocity direction
            idealPosition = mainTarget.position - movementSettings.idealDistance * (
                mainTarget.forward + mainTarget.GetComponent<Rigidbody>().velocity).normalized;
        } else {
            //follow the target by moincg in its velocity direction
            idealPosition = mainTarget.position + movementSettings.idealDistance * (
                mainTarget.forward + mainTarget.GetComponent<Rigidbody>().velocity).normalized;
        }
    }
    //public methods

    //getter/setter for target
    public void SetPrimaryTarget(Transform t) {
        mainTarget = t;
        if (t == null)
            Debug.Log("Warning: Setting main target to null.");
    }
    public void SetTrackingTarget(Transform t) {
        modeSettings.trackingTarget = t;
        if (t == null)
            Debug.Log("Warning: Setting tracking target to null.");
    }
    //getter/setter for movement speeds
    //does not currently calculate an upper or lower bound to count as reasonable for speed
    public void SetMovementSpeed(float spd) {
        if (spd < 0) {
            Debug.Log("Warning: Setting camera speed to less than zero is not allowed. Returning with no change.");
            return;
        }
        movementSettings.moveSpeed = spd;
    }
    //getter setter for camera mode
    public void SetCameraMode(CameraMode mode) {
        modeSettings.cameraMode = mode;
    }
    //getter/setter for camera approach
    public void SetCameraApproach(MoveMode mode) {
        movementSettings.movementMode = mode;
    }
    //getter/setter for manual angle
    public void SetManualAngle(Vector3 v) {
        if (v == Vector3.zero) {
            Debug.Log("Warning: Attempting to set manual angle to zero vector. Returning with no change.");
            return;
        }
        modeSettings.manualAngle = v.normalized;
    }

    public void SetIdealDistance(float dist) {
        if (dist < 0) {
            Debug.Log("Warning: Attempting to set ideal distance below zero. Returning with nio change.");
            return;
        }
        movementSettings.idealDistance = dist;
    }
    //getter /setter for upper and lower derivation
    //no set limitations for how large these could be, but sanity tested below zero
    //lower derivation is also bound 
    public void SetUpperDerivation(float d) {
        if (d < 0) {
            Debug.Log("Warning: Attempting to set upper derivation below zero. Returning with no change.");
            return;
        }
        movementSettings.upperDerivation = d;
    }
    public void SetLowerDerivation(float d) {
        if (d < 0) {
            Debug.Log("Warning: Attempting to set lower derivation below zero. Returning with no change.");
            return;
        }
        if (d > GetIdealDistance()) {
            Debug.Log("Warning: Attempting to set lower derivation greater than ideal distance. Returning with no change.");
            return;
        }
        movementSettings.lowerDerivation = d;
    }
    //getter/setter for rotation mode
    public void SetRotationMode(RotationMode m) {
        movementSettings.rotationMode = m;
    }
    //getter/setter for rotation speed, no set limits
    public void SetRotationSpeed(float f) {
        if (f < 0) {
            Debug.Log("Warning: Atempting to assign a negative rotation speed. Returning with no change.");
            return;
        }
        movementSettings.rotationSpeed = f;
    }

    //public getters
    //for target one option is null, but then the camera would not operate
    public Transform GetPrimaryTarget() {
        return mainTarget;
    }
    //just return the tracking target, can be null
    public Transform GetTrackingTarget() {
        return modeSettings.trackingTarget;
    }
    //just return the value
    public float GetMovementSpeed() {
        return movementSettings.moveSpeed;
    }
    //just return the value
    public CameraMode GetCameraMode() {
        return modeSettings.cameraMode;
    }
    //just return the value
    public MoveMode GetCameraApproach() {
        return movementSettings.movementMode;
    }
    //just return the value
    public Vector3 GetManualAngle() {
        return modeSettings.manualAngle;
    }
    //just return the value
    public float GetIdealDistance() {
        return movementSettings.idealDistance;
    }
    //just return the value
    public float GetUpperDerivation() {
        return movementSettings.upperDerivation;
    }
    //just return the value
    public float GetLowerDerivation() {
        return movementSettings.lowerDerivation;
    }
    //just return the value
    public RotationMode GetRotationMode() {
        return movementSettings.rotationMode;
    }
    //just return the value
    public float GetRotationSpeed() {
        return movementSettings.rotationSpeed;
    }

    public void SetMinimumDistance(float d) {
        if (d < 0) {
            Debug.Log("Warning: Requested distance is below zero. Setting lower derivation to zero.");
            SetLowerDerivation(0);
            return;
        }
        float diff = GetIdealDistance() - d;
        if (diff < 0) {
            Debug.Log("Warning: Requested distance greater than ideal distance. Setting lower derivation to ideal distance.");
            SetLowerDerivation(GetIdealDistance());
        }
        SetLowerDerivation(diff);
    }
    public float GetMinimumDistance() {
        movementSettings.minimumDistance = GetIdealDistance() - GetLowerDerivation();
        return movementSettings.minimumDistance;
    }
    public void SetMaximumDistance(float d) {
        if (d < GetIdealDistance()) {
            Debug.Log("Warning: Requested distance is below ideal distance. Setting upper derivation to equal ideal distance.");
            SetUpperDerivation(GetIdealDistance());
            return;
        }
        SetUpperDerivation(d - GetIdealDistance());
    }
    public float GetMaximumDistance() {
        movementSettings.maximumDistance = GetIdealDistance() + GetUpperDerivation();
        return movementSettings.maximumDistance;
    }
    public void SetTargetInFrame(bool b) {
        modeSettings.targetInFrame = b;
    }
    public bool GetTargetInFrame() {
        return modeSettings.targetInFrame;
    }
}
