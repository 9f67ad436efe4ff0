/*
 * Captures a mesh's triangle indices, vertices and normals in public arrays; the empty constructor
 * leaves all three null.
 */
using UnityEngine;

namespace App
{
    internal class MeshSnapshot
    {
        internal MeshSnapshot()
        {
        }

        internal MeshSnapshot(Mesh mesh)
        {
            Triangles = mesh.triangles;
            Vertices = mesh.vertices;
            Normals = mesh.normals;
        }

        public int[] Triangles;

        public Vector3[] Vertices;

        public Vector3[] Normals;
    }
}
