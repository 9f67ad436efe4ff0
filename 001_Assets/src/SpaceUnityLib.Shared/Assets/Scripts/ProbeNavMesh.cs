using UnityEngine;
using System.Collections.Generic;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.AI;
using Random = UnityEngine.Random;

[System.Serializable]
public class ProbeNavMeshLevel
{
    public float Height;
    public bool UsePhysics = true;
    public float SpaceFromHit = 0.1f;
}

public class ProbeNavMesh : MonoBehaviour
{
    public bool Update = false;
    public float Density = 25;
    
    NavMeshTriangulation lastTriangulation;

    public ProbeNavMeshLevel[] Levels = new ProbeNavMeshLevel[] 
    { 
        new ProbeNavMeshLevel { Height = 0.1f, SpaceFromHit = 0.1f, UsePhysics = false},
        new ProbeNavMeshLevel { Height = 2.5f, SpaceFromHit = 0.1f, UsePhysics = true},
        new ProbeNavMeshLevel { Height = 50f, SpaceFromHit = 0.1f, UsePhysics = true},
    };

    public void AssignAreas()
    {
        var tri = NavMesh.CalculateTriangulation();
        lastTriangulation = tri;

        var prng = new HaltonSequence();
        prng.Reset();
        
        var candidatePoints = new List<Vector3>();
        
        for (int i = 0; i < tri.indices.Length; i++)
        {
            var v1 = tri.vertices[tri.indices[i]];
            if (candidatePoints.Any(p => Vector3.Distance(p, v1) <= 0.1f) == false)
            {
                foreach (var level in Levels)
                {
                    if (level.UsePhysics == false)
                    {
                        candidatePoints.Add(v1 + new Vector3(0, level.Height, 0));
                    }
                    else
                    {
                        RaycastHit hitInfo;
                        if (Physics.Raycast(new Ray(v1, Vector3.up), out hitInfo, level.Height))
                        {
                            candidatePoints.Add(hitInfo.point - new Vector3(0, level.SpaceFromHit, 0));
                            break;
                        }
                        else
                        {
                            candidatePoints.Add(v1 + new Vector3(0, level.Height, 0));
                        }
                    }
                }
            }
        }

        try
        {
            for (int i = 0; i < tri.indices.Length; i += 3)
            {
#if UNITY_EDITOR
                EditorUtility.DisplayProgressBar("Calculating Triangulation", "Searching for candidates, found " + candidatePoints.Count, (float) i / tri.indices.Length);
#endif
                var v1 = tri.vertices[tri.indices[i]];
                var v2 = tri.vertices[tri.indices[i+1]];
                var v3 = tri.vertices[tri.indices[i+2]];

                float baseLength = Vector3Utils.Distance(v1, v2);
                float height = Vector3.Cross(v2 - v1, v3 - v1).magnitude / baseLength;

                float area = baseLength * height / 2;

                var resolution = Mathf.CeilToInt(area / (Density/3));
                // Plot the points
                for (int j = 0; j < resolution; j++)
                {
                    var posInTri = prng.m_CurrentPos;
                    if (posInTri == Vector3.zero)
                        posInTri = new Vector3(1, 0, 0);

                    var total = posInTri.x + posInTri.y + posInTri.z;

                    posInTri /= total;
                    
                    var rand = posInTri.x * v1 + posInTri.y * v2 + posInTri.z * v3;
                    
                    if (candidatePoints.Any(p => Vector3.Distance(p, rand) <= 0.1f) == false)
                    {
                        foreach (var level in Levels)
                        {
                            if (level.UsePhysics == false)
                            {
                                candidatePoints.Add(rand + new Vector3(0, level.Height, 0));
                            }
                            else
                            {
                                RaycastHit hitInfo;
                                if (Physics.Raycast(new Ray(rand, Vector3.up), out hitInfo, level.Height))
                                {
                                    candidatePoints.Add(hitInfo.point - new Vector3(0, level.SpaceFromHit, 0));
                                    break;
                                }
                                else
                                {
                                    candidatePoints.Add(rand + new Vector3(0, level.Height, 0));
                                }
                            }
                        }
                    }
            
                    prng.Increment();
                }
            }
        }
        finally
        {
#if UNITY_EDITOR
            EditorUtility.ClearProgressBar();
#endif
        }

        var lightProbe = GetComponent<LightProbeGroup>();
        lightProbe.probePositions = candidatePoints.Select(p => transform.InverseTransformPoint(p)).ToArray();
    }

    public void ForceUpdate()
    {
        if (Update == true)
        {
            Update = false;
            AssignAreas();
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (Update == true)
        {
            Update = false;
            AssignAreas();
        }

        var triangulation = lastTriangulation;
        var lightProbe = GetComponent<LightProbeGroup>();

        var c = Gizmos.color;

        Gizmos.color = Color.green;
        
        foreach (var probe in lightProbe.probePositions)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position + probe, 0.5f);
        }
        
        Gizmos.color = Color.white;

        if ((triangulation.indices != null) && (triangulation.indices.Length > 0))
        {
            if (triangulation.indices.Length % 3 != 0)
            {
                Debug.Log("Indices=" + triangulation.indices.Length);
            }

            for (int i = 0; i < triangulation.indices.Length; i += 3)
            {
                var v1 = triangulation.vertices[triangulation.indices[i]];
                var v2 = triangulation.vertices[triangulation.indices[i+1]];
                var v3 = triangulation.vertices[triangulation.indices[i+2]];
                
                Gizmos.DrawLine(v1, v2);
                Gizmos.DrawLine(v2, v3);
                Gizmos.DrawLine(v3, v1);
            }
        }

        Gizmos.color = c;
    }
}
