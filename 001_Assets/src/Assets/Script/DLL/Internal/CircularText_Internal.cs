/*
 * Builds a mesh of text bent around a vertical circle. Update rebuilds it whenever NeedUpdate is
 * set. Generate lays the text out flat with Unity's TextGenerator. TextGenToMesh copies the glyph
 * vertices into a Mesh, with WindVector mapping each x position to an angle around the Y axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("")]
public class CircularTextBaseInternal : MonoBehaviour
{
    public string Text;
    public Font Font;
    public bool Resize;

    public bool NeedUpdate;

    public int Size = 5;
    public int SizeMin = 1;
    public int SizeMax = 10;

    public float Radius = 10;
    public float Squish = 1;
    public float Height = 4;

    public void Update()
    {
        if (NeedUpdate == true)
        {
            NeedUpdate = false;

            GetComponent<MeshFilter>().sharedMesh = Generate();
            GetComponent<MeshRenderer>().sharedMaterials = new Material[] { Font.material };
        }
    }

    public Mesh Generate()
    {
        var settings = new TextGenerationSettings();

        settings.color = Color.white;
        settings.font = Font;
        settings.fontSize = Size;
        settings.fontStyle = FontStyle.Normal;
        settings.generateOutOfBounds = false;
        settings.horizontalOverflow = HorizontalWrapMode.Wrap;
        // The layout box is Radius*Squish wide and Height tall; overflowing text wraps
        // horizontally and is then truncated vertically.
        settings.generationExtents = new Vector2(Radius * Squish, Height);
        settings.lineSpacing = 1;
        settings.pivot = Vector2.zero;
        settings.resizeTextForBestFit = Resize;
        settings.resizeTextMaxSize = SizeMax;
        settings.resizeTextMinSize = SizeMin;
        settings.textAnchor = TextAnchor.LowerLeft;
        settings.richText = true;
        settings.verticalOverflow = VerticalWrapMode.Truncate;
        settings.updateBounds = false;

        var generator = new TextGenerator();
        // A failed Populate only logs a warning; the mesh is still built from whatever the
        // generator holds.
        if (!generator.Populate(Text, settings))
        {
            Debug.LogWarning("Warning, could not populate settings.");
        }

        // Preferred width is stretched by n/(n-1) for n characters, so 11 characters give a factor
        // of 1.1; this w is then one full turn of the circle.
        var w = generator.GetPreferredWidth(Text, settings) * (generator.characterCount / (generator.characterCount - 1.0f));
        var h = ((float)generator.characterCount / (float)w);

        var generated = TextGenToMesh(generator, null, Radius, w, h);

        return generated;
    }

    protected static Vector3 WindVector(Vector3 input, float width, float radius, float charHeight)
    {
        // x as a fraction of width gives the angle: x = width/4 gives π/2, so r = 0 and c =
        // radius, and x = width comes back to the start.
        float ang = ((input.x / width) * 2 * Mathf.PI);
        
        float r = radius * Mathf.Cos(ang);
        float c = radius * Mathf.Sin(ang);

        Vector3 output = new Vector3(r, input.y * charHeight, c);

        return output;
    }

    public static Mesh TextGenToMesh(TextGenerator generator, Mesh mesh = null, float radius = 10, float w = 10, float h = 1)
    {
        Func<Vector3, Vector3> windPoint = (p) => WindVector(p, w, radius, h);

        if (mesh == null) mesh = new Mesh();

        var verts = generator.verts;
        
        mesh.vertices = verts.Select(a => a.position).Select(windPoint).ToArray();
        mesh.normals = verts.Select(a => a.normal).ToArray();
        mesh.tangents = verts.Select(a => a.tangent).ToArray();
        mesh.colors32 = verts.Select(a => a.color).ToArray();
        mesh.uv = verts.Select(a => a.uv0).ToArray();

        var tris = new List<int>(verts.Count * 4);
        // Vertices come in fours, one quad per glyph, and each quad is split into triangles
        // (i,i+1,i+2) and (i,i+2,i+3).
        for (int i = 0; i < verts.Count; i += 4)
        {
            tris.Add(i);
            tris.Add(i + 1);
            tris.Add(i + 2);

            tris.Add(i);
            tris.Add(i + 2);
            tris.Add(i + 3);
        }

        mesh.triangles = tris.ToArray();
        mesh.RecalculateBounds();

        return mesh;
    }
}
