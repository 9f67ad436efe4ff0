/*
 * Parents a pointer to the main camera, hides it, and places it slightly below and ahead at small
 * scale. Each frame it turns toward Target. Enable and Disable only toggle its renderer.
 */
using App;
using UnityEngine;

/// <summary>
/// Pointer attached to the main camera that turns to look at its target
/// </summary>
[AddComponentMenu("")]
public class CameraArrowBaseInternal
    : MonoBehaviour
{
    public Transform Target;

    public CameraArrowBaseInternal()
        {
        }

    public void Start()
    {
        // Setting the parent keeps the world pose, so the local position and scale below are what
        // place it relative to the camera.
        transform.parent = CameraManager.MainCamera.transform;

        GetComponent<Renderer>().enabled = false;

        transform.localPosition = new Vector3(0.0f, -0.25f, 0.65f);
        transform.localScale = new Vector3(0.025f, 0.025f, 0.025f);
    }

    public void Enable()
    {
        GetComponent<Renderer>().enabled = true;
    }

    public void Disable()
    {
        GetComponent<Renderer>().enabled = false;
    }

    public void Update()
    {
        transform.LookAt(Target);
    }
}
