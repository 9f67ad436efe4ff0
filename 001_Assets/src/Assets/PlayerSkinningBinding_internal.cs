/*
 * Adds three static materials to the shared ShaderMaterials class, each created when the class is
 * first used, from a shader looked up by name with Shader.Find.
 */
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    internal static partial class ShaderMaterials
    {
        internal static readonly Material CompositeSkinMaterial = new Material(Shader.Find("ValviVik/Internal/Composite Player Skin"));
        internal static readonly Material DegammaMaterial = new Material(Shader.Find("ValviVik/Internal/Degamma"));
        internal static readonly Material TextureToNormalMaterial = new Material(Shader.Find("ValviVik/Internal/TextureToNormal"));
    }
}
