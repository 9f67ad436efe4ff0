/*
 * Gathers per-vertex data for fitting a clothing mesh: its vertices, normals and triangles, a
 * KDTree over the vertices, and for each vertex the direction and distance from its lookup entry's
 * ClosestPoint. MorphCache has no members. Directions and distances are filled only when the
 * lookup array has exactly one entry per vertex, and hasLookupData records whether that happened.
 */
using App;
using UnityEngine;

namespace App
{
    internal class MorphCache
    {
    }

    internal struct MorphData
    {
        private Mesh clothMesh;
        private KDTree vertexTree;
        private Vector3[] vertices;
        private Vector3[] normals;
        private int[] triangles;
        private MeshLookupResult[] lookupData;
        private float[] distances;
        private float[] adjustments;
        private Vector3[] directions;
        private ClothingItemFitSettings fitting;
        private Mesh originalMesh;
        private SkinnedMeshRenderer renderer;
        private ClothingItemSettingsBaseInternal itemSettings;
        private bool[] vertexFlags;
        private bool hasLookupData;
        private System.Collections.Generic.IEnumerable<Bounds> deletionZones;

        public MorphData(Mesh cloth, MeshLookupResult[] lookup, ClothingItemFitSettings cfitting, Mesh orginal, SkinnedMeshRenderer renderer, ClothingItemSettingsBaseInternal itemsettings, System.Collections.Generic.IEnumerable<Bounds> bounds)
        {
            this.clothMesh = cloth;
            // Mesh.vertices returns a copy, so later edits to this array do not change the mesh.
            this.vertices = cloth.vertices;
            this.distances = new float[vertices.Length];
            this.adjustments = new float[vertices.Length];
            this.normals = cloth.normals;
            this.triangles = cloth.triangles;
            this.deletionZones = bounds;
            this.vertexTree = KDTree.MakeFromArray(vertices);
            Debug.LogWarning("Rebuilding Mesh Data");
            this.lookupData = lookup;

            this.fitting = cfitting;
            this.originalMesh = orginal;
            this.renderer = renderer;
            this.itemSettings = itemsettings;

            // Flags start false, and directions start as zero vectors.
            this.vertexFlags = new bool[vertices.Length];
            this.directions = new Vector3[vertices.Length];
            // On a length mismatch, directions and distances stay zero and hasLookupData is false.
            if (this.lookupData.Length == this.vertices.Length)
            {
                for (int i = 0; i < vertices.Length; i++)
                {
                    var cp = this.lookupData[i].ClosestPoint;
                    // Example: vertex (0,2,0) with closest point (0,0,0) gives direction (0,1,0)
                    // and distance 2.
                    this.directions[i] = (this.vertices[i] - cp).normalized;
                    this.distances[i] = Vector3Utils.Distance(cp, this.vertices[i]);
                }
                this.hasLookupData = true;
            }
            else
            {
                this.hasLookupData = false;
            }
        }
    }
}
