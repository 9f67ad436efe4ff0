using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ShaderUtilInterface
{
    // Every texture property of the material.
    public static IEnumerable<Texture> GetTextures(Material mat)
    {
        return mat.GetTexturePropertyNames().Select(name => mat.GetTexture(name));
    }
}
