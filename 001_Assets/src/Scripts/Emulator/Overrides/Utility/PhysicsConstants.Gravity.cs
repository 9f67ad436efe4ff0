/*
 * Sets the physics engine's global gravity vector, used by every rigidbody that has gravity
 * enabled.
 */
using UnityEngine;

namespace App
{
    internal static partial class PhysicsConstants
    {
        public static void SetGravity(Vector3 gravity)
        {
            Physics.gravity = gravity;
        }
    }
}
