/*
 * Pairs a texture with a 3D position in two public fields.
 */
using UnityEngine;

namespace App
{
    internal class TexturePosition
    {
        public Texture2D Texture;

        public Vector3 Position;
    }
}
