/*
 * Fills the LightProbeGroup on this object with positions inside a Width × Height × Length box
 * centred on the transform. AssignAreas lays out a grid of nodes measured from the box's minimum
 * corner and can add every node as a point. It then linecasts from each interior node to its six
 * neighbours and adds a point just short of every hit. MustBeInside drops points outside the box,
 * and the remaining points are shifted so they are relative to the centre. OnDrawGizmosSelected
 * runs AssignAreas once when the Update toggle is set, then draws the box and the stored probes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("")]
public class ProbeAreaBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Inspector toggle, not a Unity message: setting it makes the next gizmo draw regenerate the
    /// probes and clear the toggle.
    /// </summary>
    public bool Update = false;
    public float Width = 10;
    public float Height = 10;
    public float Length = 10;
    public float Density = 5;
    public bool WallHitsOnly = false;
    public bool MustBeInside = false;

    public void AssignAreas()
    {
        // Example: Width 10 with Density 5 gives Ceil(2) = 2, plus 2 makes 4 cells, so xStep is
        // 2.5 and the nodes sit at 0, 2.5, 5, 7.5 and 10.
        var wVal = Mathf.CeilToInt(Width / Density);
        var hVal = Mathf.CeilToInt(Height / Density);
        var lVal = Mathf.CeilToInt(Length / Density);

        wVal += 2;
        hVal += 2;
        lVal += 2;
        
        var xStep = Width / wVal;
        var yStep = Height / hVal;
        var zStep = Length / lVal;

        var candidatePoints = new List<Vector3>();
        
        var halfwayAdjust = new Vector3(Width/2,Height/2,Length/2);
        // World position of the box's minimum corner; grid coordinates are offsets from here.
        var globalOffsetCentrePos = transform.position-halfwayAdjust;
        
        if (WallHitsOnly == false)
        {
            // The loops run up to wVal inclusive, so with the default sizes the full grid is 5 × 5
            // × 5 = 125 points.
            for (int w = 0; w < wVal + 1; w++)
            {
                for (int h = 0; h < hVal + 1; h++)
                {
                    for (int l = 0; l < lVal + 1; l++)
                    {
                        candidatePoints.Add(new Vector3(w*xStep, h*yStep, l*zStep));
                    }
                }
            }
        }

        // Only interior nodes are cast from, so each ±1 neighbour still lies on the grid between 0
        // and wVal.
        for (int w = 1; w < wVal; w++)
        {
            for (int h = 1; h < hVal; h++)
            {
                for (int l = 1; l < lVal; l++)
                {
                    var baseVal = new Vector3(w*xStep, h*yStep, l*zStep);
                    var xUp = new Vector3((w+1)*xStep, h*yStep, l*zStep);
                    var xDown = new Vector3((w-1)*xStep, h*yStep, l*zStep);
                    var yUp = new Vector3(w*xStep, (h+1)*yStep, l*zStep);
                    var yDown = new Vector3(w*xStep, (h-1)*yStep, l*zStep);
                    var zUp = new Vector3(w*xStep, h*yStep, (l+1)*zStep);
                    var zDown = new Vector3(w*xStep, h*yStep, (l-1)*zStep);

                    RaycastHit hitInfo;
                    
                    // +x
                    if (Physics.Linecast(baseVal + globalOffsetCentrePos, xUp + globalOffsetCentrePos, out hitInfo))
                    {
                        // Lerp at 0.95 stops short of the surface: a node at x = 0 and a hit at x
                        // = 2 give a probe at x = 1.9.
                        candidatePoints.Add(Vector3.Lerp(baseVal, hitInfo.point - globalOffsetCentrePos, 0.95f));
                    }
                    // -x
                    if (Physics.Linecast(baseVal + globalOffsetCentrePos, xDown + globalOffsetCentrePos, out hitInfo))
                    {
                        candidatePoints.Add(Vector3.Lerp(baseVal, hitInfo.point - globalOffsetCentrePos, 0.95f));
                    }
                    // +y
                    if (Physics.Linecast(baseVal + globalOffsetCentrePos, yUp + globalOffsetCentrePos, out hitInfo))
                    {
                        candidatePoints.Add(Vector3.Lerp(baseVal, hitInfo.point - globalOffsetCentrePos, 0.95f));
                    }
                    // -y
                    if (Physics.Linecast(baseVal + globalOffsetCentrePos, yDown + globalOffsetCentrePos, out hitInfo))
                    {
                        candidatePoints.Add(Vector3.Lerp(baseVal, hitInfo.point - globalOffsetCentrePos, 0.95f));
                    }
                    // +z
                    if (Physics.Linecast(baseVal + globalOffsetCentrePos, zUp + globalOffsetCentrePos, out hitInfo))
                    {
                        candidatePoints.Add(Vector3.Lerp(baseVal, hitInfo.point - globalOffsetCentrePos, 0.95f));
                    }
                    // -z
                    if (Physics.Linecast(baseVal + globalOffsetCentrePos, zDown + globalOffsetCentrePos, out hitInfo))
                    {
                        candidatePoints.Add(Vector3.Lerp(baseVal, hitInfo.point - globalOffsetCentrePos, 0.95f));
                    }
                }
            }
        }

        if (MustBeInside == true)
        {
            // A point survives only if clamping each axis to the box leaves it unchanged, that is,
            // if it lies within 0..Width, 0..Height and 0..Length.
            candidatePoints.RemoveAll(p => p != new Vector3(Mathf.Clamp(p.x,0,Width), Mathf.Clamp(p.y,0,Height), Mathf.Clamp(p.z,0,Length)));
        }
        
        // GetComponent returns null when no LightProbeGroup is on this object, and the next line
        // then throws.
        var lightProbe = GetComponent<LightProbeGroup>();
        // Subtracting half the box turns corner-relative points into offsets from the transform
        // position, which the gizmo adds back when it draws them.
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
        Gizmos.DrawWireCube(transform.position, new Vector3(Width,Height,Length));

        foreach (var probe in lightProbe.probePositions)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position + probe, 0.5f);
        }
        
        Gizmos.color = col;
    }
}
