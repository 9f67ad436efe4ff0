/*
 * While Active, turns the head of the Animator on this GameObject toward TargetTransform, or
 * toward Target when no transform is set.
 */
using UnityEngine;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class AvatarLookTaskBaseInternal : MonoBehaviour 
{
	public bool Active;
    public float Weight;
    public Vector3 Target;
    public Transform TargetTransform;    
    
    void OnAnimatorIK(int layerID)
    {
        if(Active)
        {
            Animator animator = GetComponent<Animator>();
            if (TargetTransform != null)
            {
                animator.SetLookAtPosition(TargetTransform.position);
            }else
            {
                animator.SetLookAtPosition(Target);
            }

            // The second argument is Unity's body weight, held at half the look weight: Weight 0.8
            // gives 0.4.
            animator.SetLookAtWeight(Weight, Weight * 0.5f);
            
        }
    }
}
