/*
 * Applies several named IK goals to one humanoid Animator at once. Callers store an IKGoal per
 * string key with SetIKGoal, or drop it with ClearIKGoal. OnAnimatorIK feeds limb goals and the
 * "Look" goal into the animator's IK pass. LateUpdate runs after animation has posed the skeleton
 * and writes the "Chest" goal straight onto the chest bone. The Animator is found on this
 * GameObject during the first IK pass, and LateUpdate does nothing before that.
 */
using System.Collections.Generic;
using UnityEngine;
using ValviVik.Teldevik.Utility;

/// <summary>
/// Settings holder in which each part applies only when its flag is set. The strengths are IK
/// weights, where Unity treats 0 as no effect and 1 as full effect.
/// </summary>
public class IKGoal
{
    public bool PositionGoal = false;
    public float PositionStrength = 0.0f;
    public Vector3 PositionTarget = Vector3.zero;
    public bool RotationGoal = false;
    public float RotationStrength = 0.0f;
    /// <summary>
    /// Has no initializer, so it starts as default(Quaternion), with all components zero, until a
    /// caller sets it.
    /// </summary>
    public Quaternion RotationTarget;
    public bool UseHint = false;
    public Vector3 HintPosition = Vector3.zero;
}

internal class AvatarIKMultiTask : MonoBehaviour 
{
    private Animator _animator;
    
    Dictionary<string, IKGoal> ActiveGoals = new Dictionary<string, IKGoal>();
    
    public void SetIKGoal(string target , IKGoal goal)
    {
        // One goal per name: a later call with the same name replaces the earlier goal.
        ActiveGoals[target] = goal;
    }

    public void ClearIKGoal(string target)
    {
        // Clearing a name that was never set does nothing.
        if(ActiveGoals.ContainsKey(target))
        {
            ActiveGoals.Remove(target);
        }
    }

    void OnAnimatorIK(int layerID)
    {
        if(_animator == null)
        {
            _animator = GetComponent<Animator>();
        }

        foreach(var goal in ActiveGoals)
        {
            switch(goal.Key)
            {
                // The four limb labels fall through to default, so every key other than "Chest",
                // "Head" and "Look" takes this path. GetTarget and GetHint map an unknown key to
                // the left foot and left knee.
                case "LeftFoot":
                case "RightFoot":
                case "LeftHand":
                case "RightHand":
                default:
                    {
                        var target = GetTarget(goal.Key);
                        var details = goal.Value;
                        if (details.PositionGoal)
                        {                            
                            _animator.SetIKPosition(target, details.PositionTarget);
                            _animator.SetIKPositionWeight(target, details.PositionStrength);
                        }
                        if (details.RotationGoal)
                        {
                            _animator.SetIKRotation(target, details.RotationTarget);
                            _animator.SetIKRotationWeight(target, details.RotationStrength);
                        }

                        if (details.UseHint)
                        {
                            var hint = GetHint(goal.Key);
                            _animator.SetIKHintPosition(hint, details.HintPosition);
                            // The hint reuses PositionStrength as its weight, because IKGoal has
                            // no separate hint strength.
                            _animator.SetIKHintPositionWeight(hint, details.PositionStrength);
                        }
                        break;
                    }
                // Chest is applied in LateUpdate, and Head is applied nowhere in this class.
                case "Chest":
                case "Head":
                    break;
                case "Look":
                    {
                        var details = goal.Value;
                        if (details.PositionGoal)
                        {
                            _animator.SetLookAtPosition(details.PositionTarget);
                            // Look uses only the position target, and its weight is clamped to
                            // 0..1; for example, a strength of 1.5 becomes 1.
                            _animator.SetLookAtWeight(Mathf.Clamp01(details.PositionStrength));
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs after the animation update, so the chest pose written here overrides the animated chest
    /// for this frame.
    /// </summary>
    void LateUpdate()
    {        
        // Still null until OnAnimatorIK has run once on this object.
        if (_animator == null)
        {
            return;
        }

        foreach (var goal in ActiveGoals)
        {
            switch (goal.Key)
            {
                case "Chest":
                    {
                        Transform bone = _animator.GetBoneTransform(HumanBodyBones.Chest);
                        if (bone != null)
                        {
                            // Chest uses both targets, and RotationTarget is applied even when
                            // RotationGoal is false.
                            bone.transform.position = goal.Value.PositionTarget;
                            bone.transform.rotation = goal.Value.RotationTarget;
                        }
                    }
                    break;
                case "Head":
                    break;
                case "Look":
                    break;
                default:
                    // Any other key only gets a magenta debug line from its target along the
                    // target rotation's forward direction.
                    Debug.DrawLine(goal.Value.PositionTarget, goal.Value.PositionTarget + (goal.Value.RotationTarget * Vector3.forward), Color.magenta);
                    break;
            }
        }
    }

    /// <summary>
    /// Used by the limb path. Names outside the four limbs fall back to LeftFoot, matching
    /// GetHint's fallback to LeftKnee.
    /// </summary>
    private AvatarIKGoal GetTarget(string input)
    {
        switch(input)
        {
            case "LeftFoot": return AvatarIKGoal.LeftFoot;
            case "RightFoot": return AvatarIKGoal.RightFoot;
            case "LeftHand": return AvatarIKGoal.LeftHand;
            case "RightHand": return AvatarIKGoal.RightHand;
            default: return AvatarIKGoal.LeftFoot;
        }
    }

    private AvatarIKHint GetHint(string input)
    {
        switch(input)
        {
            case "LeftFoot": return AvatarIKHint.LeftKnee;
            case "RightFoot": return AvatarIKHint.RightKnee;
            case "LeftHand": return AvatarIKHint.LeftElbow;
            case "RightHand": return AvatarIKHint.RightElbow;
            default: return AvatarIKHint.LeftKnee;
        }
    }
}
