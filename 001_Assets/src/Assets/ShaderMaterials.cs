/*
 * Converts a colour texture to linear space. It blits the texture through a material into a
 * temporary linear render texture, then reads the pixels back into a new Texture2D.
 */
using UnityEngine;

namespace App
{
    internal static partial class ShaderMaterials
    {
        // Removes the gamma from a colour texture (through the Degamma material, or the one given).
        internal static Texture2D ConvertToLinear(Texture2D source, Material material, bool readable)
        {
            RenderTexture target = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
            Graphics.Blit(source, target, material != null ? material : DegammaMaterial);
            // The active render texture is saved here and restored after ReadPixels, which reads
            // from whichever texture is active.
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = target;
            Texture2D result = new Texture2D(source.width, source.height, TextureFormat.RGBA32, source.mipmapCount > 1, true);
            result.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);
            // This rebuilds mipmaps and, when readable is false, frees the CPU copy, so the pixels
            // can no longer be read.
            result.Apply(true, !readable);
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(target);
            return result;
        }
    }
}
