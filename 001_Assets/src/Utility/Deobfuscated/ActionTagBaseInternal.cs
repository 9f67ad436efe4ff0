/*
 * Drives a clickable tag in the world that fades its color and scale from a hover look back to a
 * normal look. Start wires the tag's handlers into a ClickableBaseInternal and caches its renderer
 * and collider. Update then shows or hides the tag by camera distance and by CanClick, and blends
 * the look. Each time the clickable calls CanBeClickedNow, LastHoverTime is reset, which restarts
 * the fade from the full hover state.
 */
using System;
using UnityEngine;

[AddComponentMenu("")]
public class ActionTagBaseInternal : MonoBehaviour
{
    public const int DistantUpdateRate = 30;
    /// <summary>
    /// Length of the fade from the hover look to the normal look, in seconds; it is the divisor in
    /// Update.
    /// </summary>
    public float HoverTime = 0.5f;
    public Vector3 HoverScale = new Vector3(1.5f, 1.5f, 1.5f);
    public Vector3 NormalScale = new Vector3(1f, 1f, 1f);
    public ClickableBaseInternal Clickable;
    public Func<bool> CanClick;
    public Action OnClick;
    public Color HoverColor;
    public Color NormalColor;
    /// <summary>
    /// Time.time of the most recent CanBeClickedNow call; Update measures the fade from this value
    /// plus 0.1 seconds.
    /// </summary>
    protected float LastHoverTime;
    /// <summary>
    /// Last blend factor applied; it starts at -1 so the first real factor in the 0 to 1 range is
    /// always applied.
    /// </summary>
    private float _lastF = -1f;
    private Renderer _renderer;
    private Collider _collider;

    /// <summary>
    /// Loads the tag prefab by resource path and returns the spawned copy. OnClick and CanClick
    /// should be set before Start runs, because Start copies OnClick only once.
    /// </summary>
    public static GameObject CreateTag()
    {
        GameObject original = App.AssetLoader.LoadResourcePrefab("Prefabs/Action Tag");
        return App.ObjectSpawner.Instantiate(original);
    }

    public void Start()
    {
        if (Clickable == null)
        {
            Clickable = base.gameObject.AddComponent<ClickableBaseInternal>();
        }

        Clickable.CanBeClickedNow = new Func<bool>(this.CanBeClickedNow);
        // Copies the delegate as it is now, so assigning OnClick after Start does not reach the
        // clickable.
        Clickable.OnClick = OnClick;
        if (base.GetComponent<Rigidbody>() == null)
        {
            // A kinematic body lets the collider move with the object without physics forces
            // acting on it.
            Rigidbody rigidbody = base.gameObject.AddComponent<Rigidbody>();
            rigidbody.isKinematic = true;
        }

        _renderer = App.ComponentFinder.GetRenderer(this);
        _collider = App.ComponentFinder.GetCollider(this);
    }

    public void Update()
    {
        // Further than 50 units from the camera (2500 is 50 squared), the tag runs only on every
        // 30th frame. When there is no main camera, it runs every frame.
        if (Time.frameCount % 30 != 0 && UIBaseInternal.MainCamera != null && Vector3Utils.SqrDistance(UIBaseInternal.MainCamera.transform.position, base.transform.position) > 2500f)
        {
            return;
        }

        // When CanClick returns false, both the renderer and the collider are hidden, so the tag
        // can be neither seen nor clicked.
        if (CanClick != null && !CanClick())
        {
            if (_collider != null && _renderer != null && _renderer.enabled)
            {
                _collider.enabled = _renderer.enabled = false;
            }

            return;
        }

        if (_collider != null && _renderer != null && UIBaseInternal.MainCamera != null)
        {
            // Both are shown only within 15 units of the camera, so a distant tag cannot be
            // clicked either.
            _collider.enabled = _renderer.enabled = Vector3Utils.InRange(UIBaseInternal.MainCamera.transform.position, base.transform.position, 15f);
        }

        // For example, with HoverTime 0.5, a call 0.35 s after the last hover gives (0.35 - 0.1) /
        // 0.5 = 0.5, halfway between the two looks. Within the first 0.1 s the factor clamps to 0,
        // which is the full hover look.
        var num = Mathf.Clamp01((Time.time - (LastHoverTime + 0.1f)) / HoverTime);
        // When the factor is unchanged, the material and scale are left alone, so an idle tag does
        // no work here.
        if (Mathf.Approximately(_lastF, num))
        {
            return;
        }

        _lastF = num;
        // Reading .material gives this renderer its own material instance, so other objects that
        // share the material keep their color.
        _renderer.material.color = Color.Lerp(HoverColor, NormalColor, num);
        if (base.transform.parent == null)
        {
            base.transform.localScale = Vector3.Lerp(HoverScale, NormalScale, num);
            return;
        }

        var vector = Vector3.Lerp(HoverScale, NormalScale, num);
        // Dividing by the parent's world scale keeps the tag's world size at the blended value.
        // For example, a parent scale of 2 and a blend of 1.5 gives a local scale of 0.75.
        vector.x /= base.transform.parent.lossyScale.x;
        vector.y /= base.transform.parent.lossyScale.y;
        vector.z /= base.transform.parent.lossyScale.z;
        base.transform.localScale = vector;
    }

    private bool CanBeClickedNow()
    {
        // The clickable's query doubles as the hover signal, which restarts the fade.
        LastHoverTime = Time.time;
        return CanClick == null || CanClick();
    }
}
