using UnityEngine;

namespace App
{
    internal static partial class ShaderHelpers
    {
        // Gives a clothing material a shader this machine runs (the simple one in lower detail), then its customisation colours.
        internal static void CheckAndReplace(Material material, ClothesCustomisationData data, bool readable, bool lowerDetail)
        {
            if (material == null)
                return;
            if (material.shader == null || !material.shader.isSupported)
            {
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
            for (int i = 0; i < 3; i++)
                material.SetColor("_" + (ShaderSlot)i + "Colour", data.Colors[i]);
            if (lowerDetail && material.mainTexture is Texture2D)
                material.mainTexture = ShaderMaterials.ColourReplaceXYZ((Texture2D)material.mainTexture, data.Colors[0], data.Colors[1], data.Colors[2], null, readable);
        }
    }
}
