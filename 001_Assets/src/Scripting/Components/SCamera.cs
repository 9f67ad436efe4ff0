using TeldeVik.Scripting.Types;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Constains all of the available camera methods and properties
    /// </summary>
    public class SCamera
    {
        /// <summary>
        /// The underlying camera of this class
        /// </summary>
        private Camera camera;
        internal SCamera(Camera target)
        {
            camera = target;
        }
        /// <summary>
        /// Enables/disables the camera to capture a High Dynamic Range image.
        /// </summary>
        public bool HDR
        {
            get
            {
                return camera.hdr;
            }
            set
            {
                camera.hdr = value;
            }
        }
        /// <summary>
        /// How wide the camera's render target is in pixels.
        /// </summary>
        public int PixelWidth
        {
            get
            {
                return camera.pixelWidth;
            }
        }
        /// <summary>
        /// How tall the camera's render target is in pixels.
        /// </summary>
        public int PixelHeight
        {
            get
            {
                return camera.pixelHeight;
            }
        }
        /// <summary>
        /// Returns the camera's velocity in world space of the previous frame.
        /// </summary>
        public SVector Velocity
        {
            get
            {
                return new SVector(camera.velocity);
            }
        }
        /// <summary>
        /// Whether or not occlusion culling is being used.
        /// </summary>
        public bool UseOcclusionCulling
        {
            get
            {
                return camera.useOcclusionCulling;
            }
            set
            {
                camera.useOcclusionCulling = value;
            }
        }
        /// <summary>
        /// Whether the camera is enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                return camera.enabled;
            }
            set
            {
                camera.enabled = value;
            }
        }
        /// <summary>
        /// The vertical field of view of the camera, in degrees.
        /// </summary>
        public float FieldOfView
        {
            get
            {
                return camera.fieldOfView;
            }
            set
            {
                camera.fieldOfView = value;
            }
        }
        /// <summary>
        /// True for orthographic rendering, false if otherwise
        /// </summary>
        public bool Orthographic
        {
            get
            {
                return camera.orthographic;
            }
            set
            {
                camera.orthographic = value;
            }
        }
        /// <summary>
        /// Camera's half-size when in orthographic mode
        /// </summary>
        public float OrthographicSize
        {
            get
            {
                return camera.orthographicSize;
            }
            set
            {
                camera.orthographicSize = value;
            }
        }
        /// <summary>
        /// Near clip value for the camera (should be positive)
        /// </summary>
        public float NearClip
        {
            get
            {
                return camera.nearClipPlane;
            }
            set
            {
                camera.nearClipPlane = value;
            }
        }
        /// <summary>
        /// Far clip value for the camera (should be positive)
        /// </summary>
        public float FarClip
        {
            get
            {
                return camera.farClipPlane;
            }
            set
            {
                camera.farClipPlane = value;
            }
        }
        /// <summary>
        /// Creates a resource for a snapshot of the camera's view
        /// </summary>
        /// <returns>A new, empty resource</returns>
        public SResource TakeSnapshot()
        {
            return new SResource();
        }
    }
}
