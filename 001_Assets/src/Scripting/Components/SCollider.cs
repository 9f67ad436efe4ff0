using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Provides the ability to manipulate colliders
    /// </summary>
    public class SCollider
    {
        /// <summary>
        /// The underlying unity collider for this script
        /// </summary>
        Collider collider;
        internal SCollider(Collider target)
        {
            collider = target;
        }
        /// <summary>
        /// True if the collider is enabled, false otherwise
        /// </summary>
       public bool Enabled
        {
            get
            {
                return collider.enabled;
            }
            set
            {
                collider.enabled = value;
            }
        }
        /// <summary>
        /// Obtains only collision events if true
        /// </summary>
        public bool IsTrigger
        {
            get
            {
                return collider.isTrigger;
            }
            set
            {
                collider.isTrigger = value;
            }
        }
    }
}
