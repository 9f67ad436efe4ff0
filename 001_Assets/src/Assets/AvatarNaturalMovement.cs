/*
 * Each IK pass, points the avatar's head at the largest-radius landmark near it through the
 * Animator's look-at, keeping that landmark in CurrentInterest; Awake must cache the Animator
 * first.
 */
using System.Linq;
using UnityEngine;
using App;
internal class AvatarNaturalMovement : MonoBehaviour
{
    private Animator Animator;
    public WorldManager.LandmarkMarker CurrentInterest;

    public void Awake()
    {
        this.Animator = this.GetComponent<Animator>();
    }

    public void OnAnimatorIK(int layer)
    {
        var interests = WorldManager.GetLandmarksInRange(this.transform.position, 20f, 50);
        // Highest Radius wins; when nothing is in range FirstOrDefault gives null, so no look-at
        // is set this pass and CurrentInterest keeps its last value.
        var bitest = interests.OrderByDescending(a => a.Radius).FirstOrDefault();
        if (bitest != null)
        {
            CurrentInterest = bitest;
            Animator.SetLookAtWeight(1f);
            Animator.SetLookAtPosition(bitest.Position);
        }
    }

    public void LateUpdate()
    {
    }
}
