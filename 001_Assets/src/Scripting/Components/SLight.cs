using TeldeVik.Extensions;
using TeldeVik.Scripting.Types;
using System;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Allows control over light components
    /// </summary>
    public class SLight
    {
        /// <summary>
        /// The underlying Unity light source of this script component
        /// </summary>
        protected UnityEngine.Light _wrap;
        /// <summary>
        /// Default construct used by the runtime for setting its script component.
        /// </summary>
        /// <param name="target">The unity component it represents.</param>
        internal SLight(Light target)
        {
            _wrap = target;
        }
        /// <summary>
        /// Gets or sets whether this light is enabled or not.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _wrap.enabled;
            }
            set
            {
                _wrap.enabled = value;
            }
        }
        /// <summary>
        /// The range of the light.
        /// </summary>
        public float Range
        {
            get
            {
                return _wrap.range;
            }
            set
            {
                _wrap.range = value; ;
            }
        }
        /// <summary>
        /// The angle of the light's spotlight cone in degrees.
        /// </summary>
        public float SpotAngle
        {
            get
            {
                return _wrap.spotAngle;
            }
            set
            {
                _wrap.spotAngle = value;
            }
        }
        /// <summary>
        /// The intensity of a light is multiplied with the Light color.
        /// </summary>
        public float Intensity
        {
            get
            {
                return _wrap.intensity;
            }
            set
            {
                _wrap.intensity = value;
            }
        }
        /// <summary>
        ///  The color of the light.
        /// </summary>
        public SVector Color
        {
            get
            {
                Color colour = _wrap.color;
                return new SVector(colour.r, colour.g, colour.b);
            }
            set
            {
                _wrap.color = new Color(value.X, value.Y, value.Z);
            }
        }
        /// <summary>
        /// The type of the light.
        /// </summary>
        public SLightType Type
        {
            get
            {
                switch (_wrap.type)
                {
                    case LightType.Spot:
                        return SLightType.Spot;
                    case LightType.Area:
                        return SLightType.Area;
                    case LightType.Directional:
                        return SLightType.Directional;
                    default:
                        return SLightType.Point;
                }
            }
            set
            {
                switch (value)
                {
                    case SLightType.Directional:
                        _wrap.type = LightType.Directional;
                        break;
                    case SLightType.Area:
                        _wrap.type = LightType.Area;
                        break;
                    case SLightType.Point:
                        _wrap.type = LightType.Point;
                        break;

                    case SLightType.Spot:
                        _wrap.type = LightType.Spot;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
