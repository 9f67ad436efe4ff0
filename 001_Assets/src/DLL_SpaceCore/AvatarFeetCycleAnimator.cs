/*
 * Grounds a humanoid avatar's feet on uneven colliders by raycasting down at each foot, moving the
 * feet's IK goals onto the hit points, and shifting this transform vertically so the body follows
 * the ground. OnAnimatorIK does the work during the animator's IK pass, using the layer mask that
 * Awake builds. Per-foot IK weights are stored between frames so they ease in and out, and the
 * body offset also moves toward its target at a limited speed. DontUpdate is a simpler variant
 * that sets only the body height, from the foot bone positions.
 */
using UnityEngine;

class AvatarFeetCycleAnimator : MonoBehaviour
{
    public AvatarControllerBaseInternal Controller;
    public Animator Animator;

    /// <summary>
    /// Largest vertical body shift allowed, in either direction in OnAnimatorIK and downward in
    /// DontUpdate.
    /// </summary>
    public float MaxOffset = 0.3f;
    /// <summary>
    /// Speed, in units per second, at which OnAnimatorIK moves the body toward its offset.
    /// </summary>
    public float Gravity = 1;
    public bool HaveRun;
    public bool HaveAnimator;
    public bool HaveFeet;
    public bool DebugForceOn;

    public float FeetSinkOffset;

    int _mask = 0;

    /// <summary>
    /// Current IK weight of each foot, kept between frames and eased toward its target at 4 per
    /// second.
    /// </summary>
    float _powerLeft, _powerRight;

    public void Awake()
    {
        // Both raycast paths hit only colliders on these layers, and they ignore triggers.
        _mask = LayerMask.GetMask("Default", "ImportantInScene", "NotImportant", "VeryImportantInScene", "NotImportantLandmark", "Vehicles");
    }

    public void DontUpdate()
    {
        if (Animator == null) return;
        Transform leftFoot = Animator.GetBoneTransform(HumanBodyBones.LeftFoot);
        Transform rightFoot = Animator.GetBoneTransform(HumanBodyBones.RightFoot);
        if (leftFoot == null || rightFoot == null) return;

        var leftPos = leftFoot.position;
        var rightPos = rightFoot.position;
        // Each ray starts 0.7 above this transform (0.5 plus the 0.2 sink) and reaches 1 down, to
        // 0.3 below it. A foot whose ray misses keeps y at +0.5.
        leftPos.y = transform.position.y + 0.5f;
        rightPos.y = transform.position.y + 0.5f;

        float rayLen = 1;
        float rayHeadSink = 0.2f;
        Vector3 footShift = new Vector3(0, 0.0732f, 0);

        RaycastHit hit;
        Ray raySca = new Ray(leftPos + new Vector3(0, rayHeadSink, 0), Vector3.down);
        if (Physics.Raycast(raySca, out hit, rayLen, _mask, QueryTriggerInteraction.Ignore))
        {
            // Ground counts only when it is higher than the foot bone plus 0.0732.
            if (hit.point.y > leftFoot.position.y + footShift.y)
            {
                leftPos = hit.point;
            }
        }

        RaycastHit hit2;
        Ray raySca2 = new Ray(rightPos + new Vector3(0, rayHeadSink, 0), Vector3.down);
        if (Physics.Raycast(raySca2, out hit2, rayLen, _mask, QueryTriggerInteraction.Ignore))
        {
            if (hit2.point.y > rightFoot.position.y + footShift.y)
            {
                rightPos = hit2.point;
            }
        }

        // Uses the lower foot. For example, hits at +0.1 and +0.25 give yOffset 0.1, while two
        // misses give 0.5, clamped to MaxOffset.
        float leftY = Mathf.Min(leftPos.y, rightPos.y);
        float yOffset = Mathf.Clamp(leftY - transform.position.y, 0, MaxOffset);

        transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(0, -FeetSinkOffset - yOffset, 0), 2 * Time.deltaTime);
    }

    void OnAnimatorIK(int layerID)
    {
        HaveRun = true;
        if (Controller == null) return;
        // No foot placement while flying, locked or unable to move. The weights and body offset
        // then stay as they are.
        if (Controller.Active == AvatarControllerBaseInternal.State.Fly) return;
        if (Controller.Active == AvatarControllerBaseInternal.State.Locked) return;
        if (!Controller.CanMove) return;

        if (Animator == null)
            Animator = Controller.Animator.Animator;
        if (Animator == null) return;

        // Foot IK goals exist only on humanoid rigs.
        if (!Animator.isHuman) return;
        HaveAnimator = true;

        var leftPos = Animator.GetIKPosition(AvatarIKGoal.LeftFoot);
        var rightPos = Animator.GetIKPosition(AvatarIKGoal.RightFoot);

        float magicLeft = 0;
        float magicRight = 0;
        bool leftHit = false;
        bool rightHit = false;

        // Each ray starts 1 above the animated foot goal and ends 0.5 below it.
        float rayLen = 1.5f;
        float rayHeadSink = 1;
        Vector3 footShift = new Vector3(0, 0.0732f, 0);
        Vector3 shift = Vector3.zero;
        float footMaxPower = 4;

        {
            HaveFeet = true;
            RaycastHit hit;
            Ray raySca = new Ray(leftPos + new Vector3(0, rayHeadSink, 0) + shift, Vector3.down);
            if (Physics.Raycast(raySca, out hit, rayLen, _mask, QueryTriggerInteraction.Ignore))
            {
                // Ground higher than the animated foot means the foot would sink into it, so full
                // weight is used.
                bool magicLeftRemap = hit.point.y > leftPos.y + footShift.y;

                Animator.SetIKPosition(AvatarIKGoal.LeftFoot, hit.point + footShift);
                // Otherwise the weight falls as the animated foot lifts: a bottom height of 0.025
                // gives 0.5, and 0.05 or more gives 0.
                float maxPower = DebugForceOn ? 1 : (magicLeftRemap ? 1 : 1 - Mathf.Clamp01(Animator.leftFeetBottomHeight * 20));
                // Reaches the target at 4 per second, so a full change takes 0.25 s. On a miss the
                // stored weight is left unchanged.
                float xxx = _powerLeft = Mathf.MoveTowards(_powerLeft, maxPower, footMaxPower * Time.deltaTime);
                maxPower = xxx;
                Animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, maxPower);

                magicLeft = hit.point.y + footShift.y;
                leftHit = true;

                leftPos = hit.point + footShift;

                // Tilts the animated foot rotation by the turn from this transform's up to the
                // surface normal.
                var rotation = Animator.GetIKRotation(AvatarIKGoal.LeftFoot) * Quaternion.FromToRotation(transform.up, hit.normal);
                Animator.SetIKRotation(AvatarIKGoal.LeftFoot, rotation);
                Animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, maxPower);

                Debug.DrawLine(raySca.origin, raySca.origin + raySca.direction * rayLen, Color.green);
            }
            else
            {
                Debug.DrawLine(raySca.origin, hit.point, Color.red);
            }
        }
        HaveFeet = true;

        {
            RaycastHit hit2;
            Ray raySca2 = new Ray(rightPos + new Vector3(0, rayHeadSink, 0) + shift, Vector3.down);
            if (Physics.Raycast(raySca2, out hit2, rayLen, _mask, QueryTriggerInteraction.Ignore))
            {
                bool magicRightRemap = hit2.point.y > rightPos.y + footShift.y;
                Animator.SetIKPosition(AvatarIKGoal.RightFoot, hit2.point + footShift);


                // Weighted the same way as the left foot.
                float maxPower = DebugForceOn ? 1 : (magicRightRemap ? 1 : 1 - Mathf.Clamp01(Animator.rightFeetBottomHeight * 20));
                float xxx = _powerRight = Mathf.MoveTowards(_powerRight, maxPower, footMaxPower * Time.deltaTime);
                maxPower = xxx;
                Animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, maxPower);

                magicRight = hit2.point.y + footShift.y;
                rightHit = true;

                rightPos = hit2.point + footShift;

                var rotation = Animator.GetIKRotation(AvatarIKGoal.RightFoot) * Quaternion.FromToRotation(transform.up, hit2.normal);
                Animator.SetIKRotation(AvatarIKGoal.RightFoot, rotation);
                Animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, maxPower);

                Debug.DrawLine(raySca2.origin, hit2.point, Color.green);
            }
            else
            {
                Debug.DrawLine(raySca2.origin, raySca2.origin + raySca2.direction * rayLen, Color.red);
            }
        }

        {

            float diff = 0;
            float powerY = 0;
            Vector3 offset = Vector3.zero;
            // When both feet are grounded, the body drops by their height gap. For example,
            // contacts 0.2 apart with FeetSinkOffset 0 give -0.2, so the lower foot can reach. The
            // result is clamped to plus or minus MaxOffset.
            if (leftHit && rightHit)
            {
                diff = Mathf.Abs(magicLeft - magicRight);
                powerY = Mathf.Clamp(-diff + FeetSinkOffset, -MaxOffset, MaxOffset);
                offset = new Vector3(0, powerY, 0);
                leftPos += offset;
                rightPos += offset;
            }

            // If either ray missed, the body keeps its current local position.
            if (leftHit && rightHit)
            {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, offset, Gravity * Time.deltaTime);
            }
        }
    }
}
