/*
 * Splits a simple 2D polygon into triangles by ear clipping and returns a flat index list into the
 * constructor's points, with three entries per triangle. Triangulate uses the signed Area to order
 * V counterclockwise, then tests consecutive vertex triples with Snip, which relies on
 * InsideTriangle, and drops the middle vertex of each accepted ear. Fewer than three points give
 * an empty array.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
    private readonly List<Vector2> m_Points = new List<Vector2>();
    public Triangulator(Vector2[] points)
    {
        m_Points = new List<Vector2>(points);
    }
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
        int n = m_Points.Count;
        if (n < 3)
        {
            return indices.ToArray();
        }
        int[] V = new int[n];
        // A positive shoelace area means counterclockwise input; for (0,0),(1,0),(1,1),(0,1) it is
        // 1, so V stays 0..3.
        if (Area() > 0)
        {
            for (int V1 = 0; V1 < n; V1++)
            {
                V[V1] = V1;
            }
        }
        else
        {
            for (int V2 = 0; V2 < n; V2++)
            {
                V[V2] = (n - 1) - V2;
            }
        }
        int nv = n;
        // This is the number of attempts left, reset to 2*nv after each clip; if no ear is found
        // in that many tries, the triangles gathered so far are returned.
        int count = 2 * nv;
        int index = 0;
        for (int m = nv - 1; nv > 2;)
        {
            if ((count--) <= 0)
            {
                return indices.ToArray();
            }
            // u, m and w are three consecutive positions in V that wrap from nv back to 0.
            int u = m; if (nv <= u)
            {
                u = 0;
            }
            m = u + 1; if (nv <= m)
            {
                m = 0;
            }
            int w = m + 1; if (nv <= w)
            {
                w = 0;
            }
            if (Snip(u, m, w, nv, V))
            {
                int a, b, c, s, t;
                a = V[u]; b = V[m]; c = V[w];
                indices.Add(a); indices.Add(b); indices.Add(c);
                index++;
                s = m;
                // Shifts the later entries left to remove the clipped vertex m from V.
                for (t = m + 1; t < nv; t++)
                {
                    V[s] = V[t]; s++;
                }
                nv--;
                count = 2 * nv;
            }
        }
        // Reversing flips the winding of every triangle as well as the order of the triangles.
        indices.Reverse();
        return indices.ToArray();
    }
    private float Area()
    {
        int n = m_Points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_Points[p];
            Vector2 qval = m_Points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }
    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_Points[V[u]];
        Vector2 B = m_Points[V[v]];
        Vector2 C = m_Points[V[w]];
        // A cross product not above Epsilon marks a reflex or collinear corner, which cannot be an
        // ear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
        {
            return false;
        }
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
            {
                continue;
            }
            Vector2 P = m_Points[V[p]];
            if (InsideTriangle(A, B, C, P))
            {
                return false;
            }
        }
        return true;
    }
    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cross1, cross2, cross3;
        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;
        cross1 = ax * bpy - ay * bpx;
        cross2 = cx * apy - cy * apx;
        cross3 = bx * cpy - by * cpx;
        // These inclusive tests count a point on an edge as inside, so such a vertex also blocks
        // the ear.
        return ((cross1 >= 0.0f) && (cross2 >= 0.0f) && (cross3 >= 0.0f));
    }
};
