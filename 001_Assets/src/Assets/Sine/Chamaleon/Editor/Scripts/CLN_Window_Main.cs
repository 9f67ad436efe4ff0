/*
 * Declares an empty MorphBuilder class and part of ShaderHelpers with a cached shader field, two
 * shader names and three shader slots.
 */
using UnityEngine;
using UnityEditor;

namespace App
{
    internal class MorphBuilder
    {
    }

    internal static partial class ShaderHelpers
    {
        private static Shader cachedShader;
        private static string[] shaderNames = new string[] { "Diffuse", "Specular" };

        private enum ShaderSlot
        {
            Primary,
            Secondary,
            Tertiary
        }
    }

}
