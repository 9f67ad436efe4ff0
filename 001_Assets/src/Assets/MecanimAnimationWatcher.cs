/*
 * Component whose Start and StartAnimation have empty bodies; Update projects the velocity of the
 * CharacterController on the same object onto this transform's axes.
 */
using UnityEngine;

[AddComponentMenu("")]
public class MecanimAnimationWatcherBaseInternal : MonoBehaviour
{
    private void Start()
    {
    }
    public void StartAnimation(AnimationClip clip)
    {
    }

    private void Update()
    {

        CharacterController controller = this.GetComponent<CharacterController>();
        // x is the forward component and y the sideways one. Example: velocity (0,0,2) with
        // forward along +z gives x=2, y=0.
        float x = Vector3.Dot(transform.forward, controller.velocity);
        float y = Vector3.Dot(transform.right, controller.velocity);

    }

    enum AnimatorParameter
    {
        Index0,
        Index1,
        Index2,
        Index3,
        Index4,
        Index5,
        Index6,
        Index7,
        Index8,
        Index9,
        Index10,
        Index11,
        Index12,
        Index13
    }
}
