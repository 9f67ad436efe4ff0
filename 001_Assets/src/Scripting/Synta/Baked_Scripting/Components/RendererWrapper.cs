/*
 * Wraps a Unity Renderer so scripts can toggle it, test visibility and swap materials, converting
 * between SMaterial and Unity Material on every access.
 */
using System.Linq;
using TeldeVik.Scripting.Types;

// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    #region Renderer

    // Component: Renderer
    public class SRenderer {
        private UnityEngine.Renderer _target;

        internal SRenderer(UnityEngine.Renderer target) {
            this._target = target;
        }

        public bool IsVisible => _target.isVisible;

        public bool Enabled {
            get => _target.enabled;
            set => _target.enabled = value;
        }

        /// <summary>
        /// Reading Material gives this renderer its own material instance, while SharedMaterial
        /// works on the asset used by every renderer that shares it.
        /// </summary>
        public SMaterial Material {
            get => new SMaterial(_target.material);
            set => _target.material = value.ToUnityMaterial();
        }

        public SMaterial SharedMaterial {
            get => new SMaterial(_target.sharedMaterial);
            set => _target.sharedMaterial = value.ToUnityMaterial();
        }

        public SMaterial[] Materials {
            // Each read builds a new array; writing replaces the whole list, so changing one slot
            // means reading, editing and assigning the array back.
            get => _target.materials.Select(x => new SMaterial(x)).ToArray();
            set => _target.materials = value.Select(x => x.ToUnityMaterial()).ToArray();
        }

        public SMaterial[] SharedMaterials {
            get => _target.sharedMaterials.Select(x => new SMaterial(x)).ToArray();
            set => _target.sharedMaterials = value.Select(x => x.ToUnityMaterial()).ToArray();
        }
    }

    #endregion
}
