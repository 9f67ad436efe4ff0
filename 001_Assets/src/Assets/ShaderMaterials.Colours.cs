using UnityEngine;

namespace App
{
    internal static partial class ShaderMaterials
    {
        // Recolours a customisable texture: its red, green and blue channels weigh the colours x, y and z; alpha is kept.
        // Writes into target when it has the size, else into a new texture.
        internal static Texture2D ColourReplaceXYZ(Texture2D source, Color x, Color y, Color z, Texture2D target, bool readable)
        {
            // GetPixels throws unless the source texture is readable.
            Color[] pixels = source.GetPixels();
            for (int i = 0; i < pixels.Length; i++)
            {
                Color p = pixels[i];
                // Each channel weighs one colour. For example, pixel (1, 0.5, 0) with x red (1, 0,
                // 0) and y blue (0, 0, 1) gives (1, 0, 0.5).
                Color c = x * p.r + y * p.g + z * p.b;
                // Sums above 1 are clamped: a white pixel with three white colours stays white.
                // The source alpha is kept.
                pixels[i] = new Color(Mathf.Clamp01(c.r), Mathf.Clamp01(c.g), Mathf.Clamp01(c.b), p.a);
            }
            if (target == null || target.width != source.width || target.height != source.height)
                target = new Texture2D(source.width, source.height, TextureFormat.RGBA32, source.mipmapCount > 1);
            target.SetPixels(pixels);
            // Mipmaps are rebuilt. When readable is false, the CPU copy is released, so the result
            // cannot be recoloured again as a source.
            target.Apply(true, !readable);
            return target;
        }

        internal static Texture2D BlendWithCustomisationColour(Texture2D source, Color x, Color y, Color z, Texture2D target, bool readable) => ColourReplaceXYZ(source, x, y, z, target, readable);

        internal static Texture2D RecolourTexture(Texture2D source, Color x, Color y, Color z, Texture2D target, bool readable) => ColourReplaceXYZ(source, x, y, z, target, readable);
    }
}
