/*
 * Gets the LOD's key data and the body template, picks the obscuration distance for the LOD, and
 * optionally swaps Y and Z of the clothing vertices. Then, in parallel, it tests each body vertex
 * against the clothing vertices and triangles (RayHitsTriangle) and stores both flag arrays in the
 * key data. If a mesh is missing, it logs an error and returns false, leaving the data unchanged.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace App
{
    internal static partial class ThreadHelper
    {
        // Bakes which vertices of the body template (for this LOD) the clothing hides: occluded when a ray out along the vertex
        // normal meets a clothing triangle; partial when a clothing vertex lies within the obscuration distance (skin may poke through).
        public static bool CalculateOcclusionData(ClothingItemSettingsBaseInternal cs, ClothingLOD lod)
        {
            ClothingKeyData data = cs.InternalSettings.FindOrCreate(lod, cs);
            SkinnedMeshRenderer clothes = data.Root == null ? null : data.Root.GetComponentInChildren<SkinnedMeshRenderer>();
            GameObject template = SkeletonManager.GetTemplate(cs.Skeleton, lod);
            SkinnedMeshRenderer body = template == null ? null : template.GetComponentInChildren<SkinnedMeshRenderer>();
            if (clothes == null || clothes.sharedMesh == null || body == null || body.sharedMesh == null)
            {
                Debug.LogError("Unable to calculate occlusion of " + cs.name + " for LOD " + lod + ": clothes or body mesh missing.");
                return false;
            }
            // High and Low have their own distances; any other LOD uses ObscurationDistance.
            float dist = lod == ClothingLOD.High ? cs.ObscurationDistanceHigh : lod == ClothingLOD.Low ? cs.ObscurationDistanceLow : cs.ObscurationDistance;
            bool flip = cs.ExtraSettings != null && cs.ExtraSettings.WeightSettings != null && cs.ExtraSettings.WeightSettings.FlipYandZ;
            // Mesh.vertices returns a copy, so the swap below affects only this bake.
            Vector3[] cv = clothes.sharedMesh.vertices;
            // The flip check sits in the loop condition, so the loop runs zero times when flip is
            // false.
            for (int i = 0; flip && i < cv.Length; i++)
                cv[i] = new Vector3(cv[i].x, cv[i].z, cv[i].y);
            int[] tris = clothes.sharedMesh.triangles;
            Vector3[] bv = body.sharedMesh.vertices, bn = body.sharedMesh.normals;
            // Each parallel iteration writes only index i, so the arrays are shared without
            // locking.
            bool[] occluded = new bool[bv.Length], partial = new bool[bv.Length];
            Parallel.For(0, bv.Length, i =>
            {
                foreach (Vector3 c in cv)
                    if ((c - bv[i]).sqrMagnitude <= dist * dist) { partial[i] = true; break; }
                // Without one normal per vertex, the ray test is skipped and every occluded flag
                // stays false; partial is already set.
                if (bn.Length != bv.Length)
                    return;
                // The origin is moved back by dist along the normal, so clothing lying up to dist
                // under the surface is still hit by the forward-only ray.
                Vector3 dir = bn[i].normalized, origin = bv[i] - dir * dist;
                // Stops at the first hit; t + 2 guards against a trailing incomplete triangle.
                for (int t = 0; t + 2 < tris.Length && !occluded[i]; t += 3)
                    occluded[i] = RayHitsTriangle(origin, dir, cv[tris[t]], cv[tris[t + 1]], cv[tris[t + 2]]);
            });
            data.OccludedVerticesData = occluded;
            data.PartialVerticesData = partial;
            return true;
        }

        /// <summary>
        /// Möller–Trumbore ray/triangle test: u and v are barycentric coordinates, and the final
        /// dot divided by det is the ray parameter.
        /// </summary>
        static bool RayHitsTriangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2);
            float det = Vector3.Dot(e1, p);
            // A near-zero determinant means the ray is parallel to the triangle's plane, which
            // counts as a miss. The absolute value lets both faces count.
            if (Mathf.Abs(det) < 1e-8f)
                return false;
            Vector3 s = o - a, q = Vector3.Cross(s, e1);
            float u = Vector3.Dot(s, p) / det, v = Vector3.Dot(d, q) / det;
            // The point is inside only if u and v are both non-negative and u + v ≤ 1: u=0.3,
            // v=0.5 is inside, u=0.6, v=0.5 is not. A negative ray parameter means the hit lies
            // behind the origin.
            return u >= 0f && v >= 0f && u + v <= 1f && Vector3.Dot(e2, q) / det >= 0f;
        }
    }
}
