using System.Runtime.CompilerServices;
using UnityEngine;

namespace App
{
    internal static partial class ShaderHelpers
    {
        // Maps each recoloured texture to the texture it was made from (weakly: an entry goes with its recoloured texture).
        private static readonly ConditionalWeakTable<Texture, Texture2D> recolourSources = new ConditionalWeakTable<Texture, Texture2D>();
        // Gives a clothing material a shader this machine runs (the simple one in lower detail), then its customisation colours.
        internal static void CheckAndReplace(Material material, ClothesCustomisationData data, bool readable, bool lowerDetail)
        {
            if (material == null)
                return;
            if (material.shader == null || !material.shader.isSupported)
            {
                // Index 0 is the lower-detail shader name and 1 the other. Shader.Find runs only
                // when the wanted name differs from the cached shader's.
                if (cachedShader == null || cachedShader.name != shaderNames[lowerDetail ? 0 : 1])
                    cachedShader = Shader.Find(shaderNames[lowerDetail ? 0 : 1]);
                material.shader = cachedShader;
            }
            if (data != null)
                SetColoursForMaterial(material, data, readable, lowerDetail);
        }

        // The three customisation colours: one colour property per slot; in lower detail they are baked into the main texture.
        internal static void SetColoursForMaterial(Material material, ClothesCustomisationData data, bool readable, bool lowerDetail)
        {
            if (material == null || data == null || data.Colors == null || data.Colors.Length < 3)
                return;
            // The property names come from ShaderSlot's names for 0 to 2, as "_<name>Colour".
            // Colours beyond the third are ignored.
            for (int i = 0; i < 3; i++)
                material.SetColor("_" + (ShaderSlot)i + "Colour", data.Colors[i]);
            if (lowerDetail && material.mainTexture is Texture2D)
            {
                Texture2D source;
                // When the main texture is itself a recoloured one, recolouring starts from its
                // original, so repeated calls don't compound the colours.
                if (!recolourSources.TryGetValue(material.mainTexture, out source))
                    source = (Texture2D)material.mainTexture;
                // A null target means a new texture every call. The source must be readable for
                // GetPixels.
                Texture2D recoloured = ShaderMaterials.ColourReplaceXYZ(source, data.Colors[0], data.Colors[1], data.Colors[2], null, readable);
                if (recoloured != null)
                    recolourSources.Add(recoloured, source);
                material.mainTexture = recoloured;
            }
        }
    }
}
