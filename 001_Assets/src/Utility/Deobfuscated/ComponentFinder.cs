using UnityEngine;

namespace App
{
/// <summary>
/// Typed component look-ups.
/// </summary>
internal static class ComponentFinder
{
    public static Light GetLight(Component owner)
    {
        return owner.GetComponent<Light>();
    }

    public static Renderer GetRenderer(Component owner)
    {
        return owner.GetComponent<Renderer>();
    }

    public static Collider GetCollider(Component owner)
    {
        return owner.GetComponent<Collider>();
    }

    public static Camera GetCamera(GameObject owner)
    {
        return owner.GetComponent<Camera>();
    }

    public static Animation AskForAnimation(Component owner)
    {
        return owner.GetComponent<Animation>();
    }

    /// <summary>
    /// The Animation on the object or, when it has none, the first one below it.
    /// </summary>
    public static Animation GetAnimation(GameObject owner)
    {
        return owner.GetComponentInChildren<Animation>();
    }

    /// <summary>
    /// The Animation on the same object as the component, or null.
    /// </summary>
    public static Animation GetComponentSafe(Component owner)
    {
        return owner == null ? null : owner.GetComponent<Animation>();
    }

    /// <summary>
    /// The vehicle's rigidbody: on its root object or, failing that, below it.
    /// </summary>
    public static Rigidbody GetVehicleRigidBody(GameObject vehicle)
    {
        Rigidbody body = vehicle.GetComponent<Rigidbody>();
        return body != null ? body : vehicle.GetComponentInChildren<Rigidbody>();
    }
}
}
