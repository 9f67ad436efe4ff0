/*
 * Provides a shared gravity vector pointing 9.81 units down the Y axis.
 */
using UnityEngine;

namespace App
{
    internal static partial class PhysicsConstants
    {
        public static Vector3 Gravity = new Vector3(0.0f, -9.81f, 0.0f);
    }
}
