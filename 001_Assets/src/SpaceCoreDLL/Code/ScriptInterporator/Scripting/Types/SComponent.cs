/*
 * Wraps a Unity Component for scripts and keeps a shared list of component type names.
 */
using UnityEngine;

namespace TeldeVik.Scripting.Types
{
    public class SComponent
    {
        private readonly Component component;

        public SComponent(Component component)
        {
            this.component = component;
        }

        /// <summary>
        /// The array is static and not readonly, so every instance shares it and it can be
        /// replaced.
        /// </summary>
        public static string[] WhiteListComponents = new[] {"Light", "Renderer", "MeshRenderer", "SkinnedMeshRenderer", "Cloth"};
    }
}
