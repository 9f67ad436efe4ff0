/*
 * Draws random light shafts with one LineRenderer added at Start. Each ray runs from a random
 * point in a disc of TopRadius to one in a disc of BottomRadius, Depth below. A ray stops at the
 * first collider it hits. All rays are chained into one polyline, and the material gets the world
 * Y of the top and bottom planes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
public class GodRaysEffectBaseInternal : MonoBehaviour
{
    public float TopRadius;
    public float BottomRadius;
    public float Depth;
    public int RayCount;

    public float RayWidth;

    public float MinIntensity;
    public float MaxIntensity;

    public Material RayMaterial;

    private LineRenderer _renderer;

    void Start()
    {
        var rays = new List<RayData>();
        for (int rayI = 0; rayI < RayCount; rayI++)
        {
            var topPoint = UnityEngine.Random.insideUnitCircle;
            Vector3 topVector = new Vector3(topPoint.x * TopRadius, 0, topPoint.y * TopRadius);

            var bottomPoint = UnityEngine.Random.insideUnitCircle;
            Vector3 bottomVector = new Vector3(bottomPoint.x * BottomRadius, -Depth, bottomPoint.y * BottomRadius);

            RaycastHit hit;
            if (Physics.Linecast(this.transform.TransformPoint(topVector), this.transform.TransformPoint(bottomVector), out hit))
            {
                // hit.point is already in world space, so only the end of a ray that hits nothing
                // is transformed.
                bottomVector = hit.point;
            }
            else
            {
                bottomVector = this.transform.TransformPoint(bottomVector);
            }

            topVector = this.transform.TransformPoint(topVector);

            rays.Add(new RayData() { Intensity = UnityEngine.Random.Range(MinIntensity, MaxIntensity), StartPoint = topVector, EndPoint = bottomVector });
        }

        if (_renderer == null) _renderer = this.gameObject.AddComponent<LineRenderer>();

        // Each ray takes four slots except the last, which takes three: with 3 rays the last index
        // written is 10, giving 11 vertices.
        _renderer.SetVertexCount(rays.Count * 4 - 1);
        _renderer.SetWidth(RayWidth, RayWidth * 5);
        _renderer.SetColors(Color.white, Color.gray);
        _renderer.material = this.RayMaterial;
        _renderer.material.SetFloat("_Top", this.transform.TransformPoint(0, 0, 0).y);
        _renderer.material.SetFloat("_Bottom", this.transform.TransformPoint(0, -Depth, 0).y);
        int j = 0;
        for (int i = 0; i < rays.Count; i++)
        {
            var ray = rays[i];

            _renderer.SetPosition(j + 0, ray.StartPoint);
            _renderer.SetPosition(j + 1, ray.EndPoint);
            // The end point is written twice and then followed by the next ray's start, so a
            // segment links each ray's end to the next ray's start.
            _renderer.SetPosition(j + 2, ray.EndPoint);

            if (i != rays.Count - 1)
            {
                _renderer.SetPosition(j + 3, rays[i + 1].StartPoint);
            }

            j += 4;
        }
    }
    
    struct RayData
    {
        public float Intensity;

        public Vector3 StartPoint;
        public Vector3 EndPoint;
    }
}
