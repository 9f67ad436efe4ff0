/*
 * Builds a vertical ribbon mesh along a list of points and sets it on the object's MeshFilter.
 * Each point gives a bottom vertex and one raised by height, and adjacent pairs form quads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("")]
public class LathedPathBaseInternal : MonoBehaviour
{
    public void Generate(List<Vector3> points, float height)
    {
        // With fewer than three points nothing is built and the existing mesh stays.
        if (points.Count < 3) return;
        
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        var uv = new List<Vector2>();

        var mesh = new Mesh();

        for (int i = 0; i < points.Count; i++)
        {
            var localPoint = points[i] - base.transform.position;
            var localPointUp = localPoint + new Vector3(0, height, 0);

            // u runs from 0 to 1 along the path, so three points give 0, 0.5 and 1; v is 0 at the
            // bottom and 1 at the top.
            var localPointUv = new Vector2((float)i / (points.Count - 1), 0);
            var localPointUpUv = new Vector2((float)i / (points.Count - 1), 1);

            vertices.Add(localPoint);
            vertices.Add(localPointUp);

            uv.Add(localPointUv);
            uv.Add(localPointUpUv);

            if (i < points.Count - 1)
            {
                var baseIndex = i * 2;
                triangles.AddRange(new int[] { baseIndex + 0, baseIndex + 1, baseIndex + 2, baseIndex + 3, baseIndex + 2, baseIndex + 1 });
            }
        }

        mesh.vertices = vertices.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();

        GetComponent<MeshFilter>().sharedMesh = mesh;
    }
}
