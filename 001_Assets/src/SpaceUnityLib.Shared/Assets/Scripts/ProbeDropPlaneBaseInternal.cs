using UnityEngine;
using System.Collections.Generic;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif

[AddComponentMenu("")]
public class ProbeDropPlaneBaseInternal : MonoBehaviour
{
    public bool Update = false;
    public float Width = 10;
    public float Length = 10;
    public float Density = 5;

    public bool Roof = true;
    public bool Terrain = true;
    public float OffsetY = 0.2f;

    public void AssignAreas()
    {
        var wVal = Mathf.CeilToInt(Width / Density);
        var lVal = Mathf.CeilToInt(Length / Density);

        wVal += 2;
        lVal += 2;
        
        var xStep = Width / wVal;
        var zStep = Length / lVal;

        var candidatePoints = new List<Vector3>();
        
        var halfwayAdjust = new Vector3(Width/2,0,Length/2);
        
        for (int w = 0; w < wVal + 1; w++)
        {
            for (int l = 0; l < lVal + 1; l++)
            {
                var basepoint = new Vector3(w*xStep, 0, l*zStep);
                
                if (Roof == true)
                    candidatePoints.Add(basepoint);
                
                RaycastHit hitInfo;
                var globalOffset = transform.position - halfwayAdjust;
                if (Physics.Raycast(basepoint + globalOffset, Vector3.down, out hitInfo))
                {
                    if (Terrain == false)
                    {
                        if (hitInfo.transform.gameObject.GetComponent<Terrain>() != null)
                            continue;
                    }
                    
                    var nudge = Vector3.MoveTowards(hitInfo.point - globalOffset, basepoint, 0.1f);
                    candidatePoints.Add(nudge + new Vector3(0, OffsetY, 0));
                }
            }
        }

        var lightProbe = GetComponent<LightProbeGroup>();
        lightProbe.probePositions = candidatePoints.Select(p => p - halfwayAdjust).ToArray();
        Debug.Log("Generated " + lightProbe.probePositions.Length + " probes");
    }

    public void OnDrawGizmosSelected()
    {
        if (Update == true)
        {
            AssignAreas();
            Update = false;
        }

        var lightProbe = GetComponent<LightProbeGroup>();
        
        var col = Gizmos.color;

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, new Vector3(Width,0,Length));

        foreach (var probe in lightProbe.probePositions)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position + probe, 0.5f);
        }
        
        Gizmos.color = col;
    }
}
