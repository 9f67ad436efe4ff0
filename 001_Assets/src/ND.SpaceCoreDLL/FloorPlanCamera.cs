/*
 * Top-down floor plan camera. Each frame it rotates a Focus transform with a right-mouse drag and
 * pans it with the keyboard axes and with the mouse near a screen edge. It then pulls Focus back
 * inside the Bounds box and places the fixed camera above Focus, looking at it. OnEnable hides the
 * toolbar, takes the fixed camera and stops player movement; OnDisable undoes all three.
 */
using App;
using UnityEngine;

class FloorPlanCamera : BaseScript
{
    /// <summary>
    /// The world position object.
    /// </summary>
    public Transform Focus;

    /// <summary>
    /// The world position limiter.
    /// </summary>
    public BoxCollider Bounds;

    /// <summary>
    /// The default zoom.
    /// </summary>
    public float DefaultZoom;

    /// <summary>
    /// The speed
    /// </summary>
    public float Speed = 4;

    /// <summary>
    /// The enabled edge panning
    /// </summary>
    public bool EdgeMove = true;

    public void Update()
    {
        if (Input.GetMouseButton(1))
        {
            // Yaw runs at 60 degrees per second per unit of mouse X, so the turn does not depend
            // on frame rate.
            Focus.transform.Rotate(0, 60 * SWInput.MouseX * Time.deltaTime, 0);
        }
        var x = SWInput.Horizontal * Speed;
        var y = SWInput.Vertical * Speed;
        // Edge panning runs at half the keyboard speed; with Speed 4 it moves 2 units per second.
        var scrollSpeed = Speed / 2;
        var reverseScrollSpeed = -scrollSpeed;
        // The bottom 20 px adds -scrollSpeed and the top 20 px adds +scrollSpeed to the keyboard
        // input. With Speed 4, Vertical 1 and the mouse at y 10, z is -2 + 4 = 2. A cursor outside
        // the window adds nothing.
        float z = (EdgeMove && Input.mousePosition.y < 20f && Input.mousePosition.y >= 0f ? reverseScrollSpeed : (EdgeMove && Input.mousePosition.y > Screen.height - 20 && Input.mousePosition.y <= Screen.height ? scrollSpeed : 0)) + y;
        var f = (EdgeMove && Input.mousePosition.x < 20f && Input.mousePosition.x >= 0f ? reverseScrollSpeed : (EdgeMove && Input.mousePosition.x > Screen.width - 20 && Input.mousePosition.x <= Screen.width ? scrollSpeed : 0)) + x;
        // Movement follows Focus's own forward and right axes, so panning tracks the current
        // rotation.
        Focus.position += (Focus.forward * z + Focus.right * f) * Time.deltaTime;

        if (Bounds != null)
        {
            if (!PointInOABB(Focus.transform.position, Bounds))
            {
                Vector3 vector3 = Bounds.ClosestPointOnBounds(Focus.position);
                // Height is kept, so clamping moves Focus only sideways.
                vector3.y = Focus.position.y;
                Focus.position = vector3;
            }
        }

        // The camera sits DefaultZoom above Focus and 0.1 behind it. This keeps the view direction
        // off the vertical, so LookAt gets a heading that turns with Focus.
        CameraManager.FixedTransform.position = Focus.TransformPoint(new Vector3(0, DefaultZoom, -0.1f));
        CameraManager.FixedTransform.LookAt(Focus);
    }

    /// <summary>
    /// Points the in oabb.
    /// </summary>
    /// <returns><c>true</c>, if in oabb was pointed, <c>false</c> otherwise.</returns>
    /// <param name="point">Point.</param>
    /// <param name="box">Box.</param>
    private bool PointInOABB(Vector3 point, BoxCollider box)
    {
        // The point is moved into the box's local space around its centre, so a rotated box is
        // tested on its own axes.
        point = box.transform.InverseTransformPoint(point) - box.center;

        float halfX = (box.size.x * 0.5f);
        float halfY = (box.size.y * 0.5f);
        float halfZ = (box.size.z * 0.5f);
        // The comparisons are strict, so a point exactly on a face counts as outside. For example,
        // with size.x 10, a local x of 5 fails.
        if (point.x < halfX && point.x > -halfX &&
           point.y < halfY && point.y > -halfY &&
           point.z < halfZ && point.z > -halfZ)
            return true;
        else
            return false;
    }

    /// <summary>
    /// On enable.
    /// </summary>
    public void OnEnable()
    {
        UIBaseInternal.DisableToolbar = true;

        CameraManager.SwitchToCamera(CameraType.FixedCam);

        // This needs a local player to exist when the camera is enabled.
        WorldManager.GetLocalPlayer().Controller.CanMove = false;
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    public void OnDisable()
    {
        UIBaseInternal.DisableToolbar = false;

        CameraManager.ReleaseCamera();

        WorldManager.GetLocalPlayer().Controller.CanMove = true;
    }
}
