/*
 * Exposes a Unity TrailRenderer to scripts, forwarding each property and call to the held
 * component. Colours convert through SColor and points through SVector on every access.
 * TextureMode and Alignment carry Unity's LineTextureMode and LineAlignment as plain integers, so
 * scripts need no Unity enums.
 */
using TeldeVik.Scripting.Types;
using UnityEngine;

// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    // STrailRenderer
    public class STrailRenderer {
        private readonly TrailRenderer _target;

        internal STrailRenderer(TrailRenderer target) {
            this._target = target;
        }

        public bool Enabled {
            get => _target.enabled;
            set => _target.enabled = value;
        }

        public bool ReceiveShadows {
            get => _target.receiveShadows;
            set => _target.receiveShadows = value;
        }

        public bool IsVisible => _target.isVisible;

        public bool CastShadows {
            get => _target.castShadows;
            set => _target.castShadows = value;
        }

        public bool MotionVectors {
            get => _target.motionVectors;
            set => _target.motionVectors = value;
        }

        public bool UseLightProbes {
            get => _target.useLightProbes;
            set => _target.useLightProbes = value;
        }

        public void Clear() => _target.Clear();

        /// <summary>
        /// Index must lie between 0 and PositionCount - 1; the result is that trail point's current
        /// world position.
        /// </summary>
        public SVector GetPosition(int index) => new SVector(_target.GetPosition(index));

        /// <summary>
        /// Seconds a trail point lives before it fades, which sets how long the tail is.
        /// </summary>
        public float Time {
            get => _target.time;
            set => _target.time = value;
        }

        public float StartWidth {
            get => _target.startWidth;
            set => _target.startWidth = value;
        }

        public float EndWidth {
            get => _target.endWidth;
            set => _target.endWidth = value;
        }

        /// <summary>
        /// Scales both StartWidth and EndWidth when the trail is drawn.
        /// </summary>
        public float WidthMultiplier {
            get => _target.widthMultiplier;
            set => _target.widthMultiplier = value;
        }

        public SColor StartColor {
            get => new SColor(_target.startColor);
            set => _target.startColor = value.ToUnityColor();
        }

        public SColor EndColor {
            get => new SColor(_target.endColor);
            set => _target.endColor = value.ToUnityColor();
        }

        /// <summary>
        /// When true, Unity destroys the trail's GameObject once it has been idle for Time seconds.
        /// </summary>
        public bool Autodestruct {
            get => _target.autodestruct;
            set => _target.autodestruct = value;
        }

        public int NumCornerVertices {
            get => _target.numCornerVertices;
            set => _target.numCornerVertices = value;
        }

        public int NumCapVertices {
            get => _target.numCapVertices;
            set => _target.numCapVertices = value;
        }

        /// <summary>
        /// Distance the object must move before a new trail point is added; smaller values give
        /// denser, smoother trails.
        /// </summary>
        public float MinVertexDistance {
            get => _target.minVertexDistance;
            set => _target.minVertexDistance = value;
        }

        public int TextureMode {
            // Casts directly between int and the Unity enum, so scripts must pass the enum's
            // numeric values, and no range check is made.
            get => (int)_target.textureMode;
            set => _target.textureMode = (LineTextureMode)value;
        }

        public int Alignment {
            get => (int)_target.alignment;
            set => _target.alignment = (LineAlignment)value;
        }

        public int PositionCount => _target.positionCount;
    }
}
