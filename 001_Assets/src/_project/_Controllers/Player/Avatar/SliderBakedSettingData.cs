/*
 * Records, for each blend shape on a skinned renderer, which baked vertices move when that shape
 * alone is pushed to full weight. The mesh is baked once at the renderer's current weights as a
 * reference, then baked again per shape and compared vertex by vertex.
 */
using System;
using System.Collections.Generic;
using Ionic.Zip;
using Ionic.Zlib;
using UnityEditor;
using UnityEngine;

[Serializable]
class SliderBakedSettingData
{
    private class BlendShapeSetData
    {
        public string Name;
        public int BlendShapeIndex;
        public VertexDelta[] Deltas;

       
    }
    private struct VertexDelta
    {
        public int VertexIndex;
        public Vector3 Delta;
        /// <summary>
        /// Position from the reference bake, so it already includes any other shape weights active
        /// at capture time.
        /// </summary>
        public Vector3 BaseVertex;
    }

    public void CaptureBlendShapeDeltas(SkinnedMeshRenderer renderer)
    {
        
        var mesh = new Mesh();
        var newMesh = new Mesh();
        renderer.BakeMesh(mesh);

        var bsc = renderer.sharedMesh.blendShapeCount;
           
        var baseVertices = mesh.vertices;
        for (int i = 0; i < bsc; i++)
        {
            List<VertexDelta> vertices = new List<VertexDelta>(300);
            var originalWeight = renderer.GetBlendShapeWeight(i);
            // Raising one shape and restoring it before the next keeps every comparison against
            // the same reference; a shape at 30 is baked at 100, then set back to 30.
            renderer.SetBlendShapeWeight(i, 100);

            renderer.BakeMesh(newMesh);
            renderer.SetBlendShapeWeight(i, originalWeight);
            var newVertices = newMesh.vertices;
            for (int j = 0; j < newVertices.Length; j++)
            {
                // Unity's Vector3 inequality ignores tiny differences, so only vertices moved
                // beyond its small tolerance are recorded.
                if (newVertices[j] != baseVertices[j])
                {
                    vertices.Add(new VertexDelta
                    {
                        BaseVertex = baseVertices[j],
                        Delta = newVertices[j] - baseVertices[j],
                        VertexIndex = j
                    });
                }
            }
        }
    }
}
