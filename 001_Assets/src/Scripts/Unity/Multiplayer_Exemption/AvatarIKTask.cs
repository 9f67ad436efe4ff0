/*
 * While Active, steers one IK goal of the Animator on this GameObject toward a point.
 * TargetTransform, when set, takes precedence over the fixed Target vector, and Weight drives both
 * position and rotation.
 */
using UnityEngine;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class AvatarIKTaskBaseInternal : MonoBehaviour 
{
	public bool Active;
    public float Weight;
    public Vector3 Target;
    public Transform TargetTransform;    
    public AvatarIKGoal Goal;
    public bool RotationGoal;
    
    void OnAnimatorIK(int layerID)
    {
        if(Active)
        {
            Animator animator = GetComponent<Animator>();
            if (TargetTransform != null)
            {
                animator.SetIKPosition(Goal, TargetTransform.position);
            }else
            {
                animator.SetIKPosition(Goal, Target);
            }

            animator.SetIKPositionWeight(Goal, Weight);

            if(RotationGoal)
            {
                // Rotation comes only from TargetTransform. With only Target set, just the
                // rotation weight is set and no rotation target is given here.
                if(TargetTransform != null)
                {
                    animator.SetIKRotation(Goal, TargetTransform.rotation);
                }
                animator.SetIKRotationWeight(Goal, Weight);
            }
            
        }
    }
}
