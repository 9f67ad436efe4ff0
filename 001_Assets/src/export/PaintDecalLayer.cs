/*
 * Describes one decal on a clothing texture. The blend mode is stored as a shader name, and Blend
 * recovers it from that name. UpdateMaterial builds or refreshes the preview material from the
 * shader, sprite, colour and opacity. BlendOver applies the same decal to a single pixel on the
 * CPU, which the paint manager uses to bake layers. Copy makes an independent layer with a new
 * GUID and its own material.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// One decal placed on a clothing item's texture: where it sits (UV space), how it blends and with what colour.
public class PaintDecalLayer
{
    /// <summary>
    /// Four blend modes, each mapped to a shader name. Blend searches this table in reverse, so
    /// Shader should hold one of these values.
    /// </summary>
    public static readonly Dictionary<TextureBlendMode, string> ShaderLookup = new Dictionary<TextureBlendMode, string>
    {
        { TextureBlendMode.Masked, "ValviVik/Internal/Blend Masked" },
        { TextureBlendMode.Multiply, "ValviVik/Internal/Blend Multiply" },
        { TextureBlendMode.Additive, "ValviVik/Internal/Blend Additive" },
        { TextureBlendMode.Overlay, "ValviVik/Internal/Blend Overlay" }
    };

    // display name -> shader name
    public static readonly Dictionary<string, string> KnownShaders = ShaderLookup.ToDictionary(p => p.Key.ToString(), p => p.Value);

    public string GUID = System.Guid.NewGuid().ToString();
    public string Shader = ShaderLookup[TextureBlendMode.Masked];
    public float Opacity = 1f;
    public Sprite Texture;
    public Color Color = Color.white;
    /// <summary>
    /// Position and Scale are in UV units (0 to 1 across the texture). The defaults put the decal
    /// at the centre at a quarter of the texture's width and height.
    /// </summary>
    public Vector2 Position = new Vector2(0.5f, 0.5f);
    public float Rotation;
    public Vector2 Scale = new Vector2(0.25f, 0.25f);
    public float Priority;
    public Material Material;

    public TextureBlendMode Blend
    {
        // If Shader matches no entry, FirstOrDefault gives a default pair and Blend becomes
        // default(TextureBlendMode).
        get { return ShaderLookup.FirstOrDefault(p => p.Value == Shader).Key; }
    }

    public void UpdateMaterial()
    {
        if (Material == null)
            Material = new Material(UnityEngine.Shader.Find(Shader));
        else
            Material.shader = UnityEngine.Shader.Find(Shader);
        Material.mainTexture = Texture != null ? Texture.texture : null;
        // Opacity scales only the alpha, so Color (1,1,1,1) with Opacity 0.5 gives the material an
        // alpha of 0.5.
        Material.color = new Color(Color.r, Color.g, Color.b, Color.a * Opacity);
    }

    public PaintDecalLayer Copy()
    {
        // MemberwiseClone shares the Texture sprite with the source. The GUID is renewed so
        // lookups by GUID can tell the two apart, and Material is cleared so the copy builds its
        // own material instead of sharing the source's.
        var copy = (PaintDecalLayer)MemberwiseClone();
        copy.GUID = System.Guid.NewGuid().ToString();
        copy.Material = null;
        copy.UpdateMaterial();
        return copy;
    }

    // Blends this decal over one pixel of the base at uv; returns the base unchanged outside the decal.
    public Color BlendOver(Color baseColor, Vector2 uv)
    {
        if (Texture == null)
            return baseColor;
        // Moves uv into the decal's own frame. Example with Position (0.5,0.5), Scale (0.25,0.25),
        // Rotation 0 and uv (0.6,0.5): d is (0.1,0), giving u = 0.1/0.25+0.5 = 0.9 and v = 0.5,
        // which is inside. At uv (0.7,0.5), u is 1.3, so the base is returned.
        Vector2 d = Quaternion.Euler(0, 0, -Rotation) * (Vector3)(uv - Position);
        float u = d.x / Scale.x + 0.5f, v = d.y / Scale.y + 0.5f;
        if (u < 0 || u > 1 || v < 0 || v > 1)
            return baseColor;
        Rect r = Texture.textureRect;
        Texture2D t = Texture.texture;
        // Maps u and v into the sprite's rectangle within its texture so that atlased sprites
        // sample only their own region, then tints the result by Color.
        Color c = t.GetPixelBilinear((r.x + u * r.width) / t.width, (r.y + v * r.height) / t.height) * Color;
        float a = c.a * Opacity;
        switch (Blend)
        {
            case TextureBlendMode.Multiply: c = baseColor * c; break;
            case TextureBlendMode.Additive: c = baseColor + c; break;
            case TextureBlendMode.Overlay:
                c = new Color(Overlay(baseColor.r, c.r), Overlay(baseColor.g, c.g), Overlay(baseColor.b, c.b));
                break;
        }
        // The base alpha is kept. The decal is then lerped in by its sampled alpha times Opacity.
        // Masked has no case, so in that mode the tinted sample simply replaces the base where it
        // is opaque.
        c.a = baseColor.a;
        return Color.Lerp(baseColor, c, a);
    }

    private static float Overlay(float b, float s)
    {
        // Standard overlay: darkens where the base is below 0.5 and lightens above it. For
        // example, b 0.25 and s 0.5 give 2×0.25×0.5 = 0.25.
        return b < 0.5f ? 2 * b * s : 1 - 2 * (1 - b) * (1 - s);
    }
}
