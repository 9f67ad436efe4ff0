using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Allows control over mesh renderers
    /// </summary>
    public class SMeshRenderer : SRenderer
    {
        private MeshRenderer meshRenderer;
        /// <summary>
        /// Allows control over mesh renderers
        /// </summary>
        /// <param name="target">Mesh renderer</param>
        public SMeshRenderer(MeshRenderer target) : base(target)
        {
            meshRenderer = target;
        }
        /// <summary>
        /// Whether the renderer is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return meshRenderer.enabled;
            }
            set
            {
                meshRenderer.enabled = value;
            }
        }
    }
}
