/*
 * Adds blend-shape weights and mesh swapping for a SkinnedMeshRenderer on top of the SRenderer
 * material and visibility members, keeping its own typed reference to the same component.
 */
using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;
using UnityEngine;

// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    // Component: SkinnedMeshRenderer
    public class SSkinnedMeshRenderer : SRenderer {
        private SkinnedMeshRenderer _target;

        public SSkinnedMeshRenderer(SkinnedMeshRenderer target): base(target) {
            this._target = target;
        }

        public float GetBlendShapeWeight(int index) => _target.GetBlendShapeWeight(index);

        public void SetBlendShapeWeight(int index, float value) => _target.SetBlendShapeWeight(index, value);

        public bool Enabled {
            get => _target.enabled;
            set => _target.enabled = value;
        }

        /// <summary>
        /// The getter wraps sharedMesh with its name; the setter accepts only a Mesh and otherwise
        /// reports a fault through the scripting runtime, leaving the current mesh in place.
        /// </summary>
        public SResource Mesh {
            get => new SResource() {Name = _target.sharedMesh.name, Object = _target.sharedMesh};
            set {
                if (value.Object is Mesh) {
                    _target.sharedMesh = (value.Object as Mesh);
                }
                else {
                    ScriptingRuntimeBaseInternal.ReportFault("Attempting to assign a resource to a Skinned Mesh Renderer that is not a mesh", false, null);
                }
            }
        }
    }
}
