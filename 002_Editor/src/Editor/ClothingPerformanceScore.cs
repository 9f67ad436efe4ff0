/*
 * Sums mesh statistics over a GameObject hierarchy and turns them into weighted GPU and CPU
 * scores. Calculate gathers skinned renderers, mesh filters, mesh renderers and Cloth components
 * from the root and its children. It totals materials, vertices, triangles and surface area, then
 * derives the three scores from those totals, with CalculateArea supplying each mesh's area.
 */
using UnityEngine;
using System.Linq;

public class ClothingPerformanceScore
{
    public int GPUScore;
    public int CPUScore;
    public int CPUScoreLegacy;

    public int Materials;
    public int Vertices;
    public int SkinnedVertices;
    public int StaticVertices;
    public int ClothVertices;
    public int Triangles;
    public float SurfaceArea;
    
    public static ClothingPerformanceScore Calculate(GameObject root)
    {
        var skinnedMesh = root.GetComponentsInChildren<SkinnedMeshRenderer>();
        var staticMesh = root.GetComponentsInChildren<MeshFilter>();
        var staticMesh2 = root.GetComponentsInChildren<MeshRenderer>();
        var cloths = root.GetComponentsInChildren<Cloth>();

        ClothingPerformanceScore cps = new ClothingPerformanceScore();

        cps.Materials = skinnedMesh.Sum(s => s.sharedMaterials.Length) + staticMesh2.Sum(s => s.sharedMaterials.Length);
        cps.SkinnedVertices = skinnedMesh.Sum(s => s.sharedMesh.vertexCount);
        cps.StaticVertices = staticMesh.Sum(s => s.sharedMesh.vertexCount);
        // Each index array holds three indices per triangle, so its length divided by three is
        // that mesh's triangle count.
        cps.Triangles = skinnedMesh.Sum(s => s.sharedMesh.triangles.Length / 3) + staticMesh.Sum(s => s.sharedMesh.triangles.Length / 3);
        cps.Vertices = cps.SkinnedVertices + cps.StaticVertices;
        cps.ClothVertices = cloths.Sum(c => c.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertexCount);
        cps.SurfaceArea = skinnedMesh.Sum(s => CalculateArea(s.sharedMesh)) + staticMesh.Sum(s => CalculateArea(s.sharedMesh));

        // Vertices already includes the skinned vertices, so they count twice here. Example: 1000
        // skinned, 0 static, 1500 triangles, 2 materials and area 1.5 give
        // (1000+1000+1500+8000+15000)/100 = 265, and integer division drops any remainder.
        cps.GPUScore = (cps.SkinnedVertices + cps.Vertices + cps.Triangles + (4000 * cps.Materials) + (Mathf.RoundToInt(cps.SurfaceArea * 10000))) / 100;
        cps.CPUScore = ((cps.SkinnedVertices * 16) + cps.Vertices + (cps.Triangles * 3) + (1000 * cps.Materials) + (cps.ClothVertices * 50)) / 100;
        // Takes the same inputs as CPUScore, but skinned vertices weigh 8 instead of 16 and cloth
        // adds nothing. The example above scores 155 here against 235 for CPUScore.
        cps.CPUScoreLegacy = ((cps.SkinnedVertices * 8) + cps.Vertices + (cps.Triangles * 3) + (1000 * cps.Materials) + (cps.ClothVertices * 0)) / 100;

        return cps;
    }

    private static float CalculateArea(Mesh m)
    {
        var indices = m.triangles;
        var v = m.vertices;

        float a = 0;

        for (int i = 0; i < indices.Length; i += 3)
        {
            var v0 = v[indices[i + 0]];
            var v1 = v[indices[i + 1]];
            var v2 = v[indices[i + 2]];
            var cross = Vector3.Cross(v0 - v1, v0 - v2);

            // 1/2 the area of the parallelogram 
            a += cross.magnitude * 0.5f;
        }

        return a;
    }
}
