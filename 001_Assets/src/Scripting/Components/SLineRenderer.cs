using App;
using TeldeVik.Extensions;
using TeldeVik.Scripting.Types;
using System.Linq;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary> 
    /// Allows control over Line Renderers that can be placed in virtual space.
    /// </summary>
    public class SLineRenderer
    {
        /// <summary>
        /// The underlying Unity Line Renderer component
        /// </summary>
        private readonly UnityEngine.LineRenderer lineRenderer;

        /// <summary>
        /// Default Constructor used by the runtime for setting its script component. 
        /// </summary>
        internal SLineRenderer(UnityEngine.LineRenderer target)
        {
            // Set the underlying unity component by the runtime.
            lineRenderer = target;
        }

        /// <summary>
        /// Gets or sets whether the Renderer is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return lineRenderer.enabled;
            }
            set
            {
                lineRenderer.enabled = value;
            }
        }
        /// <summary>
        /// Does this object receive shadows?
        /// </summary>
        public bool ReceiveShadows
        {
            get
            {
                return lineRenderer.receiveShadows;
            }
            set
            {
                lineRenderer.receiveShadows = value;
            }
        }
        /// <summary>
        /// Is the renderer visible in any camera? (Read Only)
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return lineRenderer.isVisible;
            }
        }
        /// <summary>
        /// Does this object cast shadows?
        /// </summary>
        public bool CastShadows
        {
            get
            {
                return lineRenderer.castShadows;
            }
            set
            {
                lineRenderer.castShadows = value;
            }
        }
        /// <summary>
        /// If enabled, the Mesh will generate motion vectors for each vertex.
        /// </summary>
        public bool MotionVectors
        {
            get
            {
                return lineRenderer.motionVectors;
            }
            set
            {
                lineRenderer.motionVectors = value;
            }
        }
        /// <summary>
        /// Should light probes be used?
        /// </summary>
        public bool UseLightProbes
        {
            get
            {
                return lineRenderer.useLightProbes;
            }
            set
            {
                lineRenderer.useLightProbes = value;
            }
        }


        //Additional Methods

        // Set the position of index to position
        public void SetPosition(int index, SVector position)
        {
            lineRenderer.SetPosition(index, position.ToUnityVector());
        }

        // Returns the position at index in the line renderer.
        public SVector GetPosition(int index)
        {
            return new SVector(lineRenderer.GetPosition(index));
        }

        // Set the positions of the array we want to a certain position
        public void SetPositions(SVector[] positions)
        {
            lineRenderer.SetPositions(positions.Select((e)=>e.ToUnityVector()).ToArray());
        }

        // Set the width of start and end
        public void SetWidth(float start, float end)
        {
            lineRenderer.SetWidth(start, end);
        }
        /// <summary>
        /// Sets the color at the start and end of the Line
        /// </summary>
        /// <param name="start">Color at the start of the line</param>
        /// <param name="end">Color at the end of the line</param>
        public void SetColors(SColor start, SColor end)
        {
            lineRenderer.SetColors(start.ToUnityColor(), end.ToUnityColor());
        }
        /// <summary>
        /// Gets/Sets the width at the start of the Line.
        /// </summary>
        public float StartWidth
        {
            get
            {
                return lineRenderer.startWidth;
            }
            set
            {
                lineRenderer.startWidth = value;
            }
        }
        /// <summary>
        /// Gets/Sets the width at the end of the Line.
        /// </summary>
        public float EndWidth
        {
            get
            {
                return lineRenderer.endWidth;
            }
            set
            {
                lineRenderer.endWidth = value;
            }
        }

        /// <summary>
        /// Sets a scale value for the LineRenderer's width.
        /// </summary>
        public float WidthMultiplier
        {
            get
            {
                return lineRenderer.widthMultiplier;
            }
            set
            {
                lineRenderer.widthMultiplier = value;
            }
        }
        /// <summary>
        /// Gets/Sets the color at the start of the line.
        /// </summary>
        public SColor StartColor
        {
            get
            {
                return new SColor(lineRenderer.startColor);
            }
            set
            {
                lineRenderer.startColor = value.ToUnityColor();
            }
        }
        /// <summary>
        /// Gets/Sets the color at the end of the line.
        /// </summary>
        public SColor EndColor
        {
            get
            {
                return new SColor(lineRenderer.endColor);
            }
            set
            {
                lineRenderer.endColor = value.ToUnityColor();
            }
        }
        /// <summary>
        /// The number of positions in the position array.
        /// </summary>
        public int PositionCount
        {
            get
            {
                return lineRenderer.positionCount;
            }
            set
            {
                lineRenderer.positionCount = value;
            }
        }
        /// <summary>
        /// Set this to true to make the line draw in world space, keeping the line intact even if you move the hosting gameobject. Set this to false to make the line draw in local space, moving as you move the hosting gameObject.
        ///
        /// Here is an example of a bullet trail.If you want bullets to leave a trail in world space that doesn't move with your gunwhen you walk around, then use useWorldSpace=true when you emit a trail.
        ///
        /// Alternatively, do you want the line to move with the gun? For example if you're emitting a light from the gun to a target, to always keep it beside the gun barrel, then use useWorldSpace = false when you emit a light saber trail.
        /// </summary>
        public bool UseWorldSpace
        {
            get
            {
                return lineRenderer.useWorldSpace;
            }
            set
            {
                lineRenderer.useWorldSpace = value;
            }
        }
        /// <summary>
        /// If true, connects the start and end points of the lineRenderer together to form a continous line.
        /// </summary>
        public bool Loop
        {
            get
            {
                return lineRenderer.loop;
            }
            set
            {
                lineRenderer.loop = value;
            }
        }
        /// <summary>
        /// Set The Line Renderer's Number of Corner Vertices
        /// </summary>
        public int NumCornerVertices
        {
            get
            {
                return lineRenderer.numCornerVertices;
            }
            set
            {
                lineRenderer.numCornerVertices = value;
            }
        }
        /// <summary>
        /// Set The Line Renderer's Number of Cap Vertices
        /// </summary>
        public int NumCapVertices
        {
            get
            {
                return lineRenderer.numCapVertices;
            }
            set
            {
                lineRenderer.numCapVertices = value;
            }
        }
        /// <summary>
        /// Gets/sets the textureMode which controls how the texture is applied to the line.
        /// </summary>
        public int TextureMode
        {
            get
            {
                return (int)lineRenderer.textureMode;
            }
            set
            {
                lineRenderer.textureMode = (UnityEngine.LineTextureMode)value;
            }
        }
        /// <summary>
        /// Choose if the line is aligned so it always faces the camera or to the transform z vector.
        /// </summary>
        public int Alignment
        {
            get
            {
                return (int)lineRenderer.alignment;
            }
            set
            {
                lineRenderer.alignment = (UnityEngine.LineAlignment)value;
            }
        }
    }
}
