/*
 * Holds a script-side color as four float channels and converts it to and from UnityEngine.Color,
 * which Lerp relies on for the blending itself. Equality compares each channel exactly, and
 * ToString prints text that does not depend on culture.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace TeldeVik.Scripting.Types
{
    public struct SColor : IEquatable<SColor>
    {

        public float R;
        public float G;
        public float B;
        public float A;

        public SColor(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public SColor(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
            // When only RGB is given, alpha defaults to fully opaque.
            A = 1f;
        }

        internal SColor(Color a)
        {
            R = a.r;
            G = a.g;
            B = a.b;
            A = a.a;
        }

        internal static SColor FromColor(Color a)
        {
            return new SColor(a);
        }

        /// <summary>
        /// Creates a new <see cref="SColor"/> from RGBA components
        /// </summary>
        public static SColor New(float r, float g, float b, float a)
        {
            return new SColor(r, g, b, a);
        }

        /// <summary>
        /// Interpolates between to colors t percent
        /// </summary>
        public SColor Lerp(SColor b, float t)
        {
            // Unity clamps t to 0..1, so t=0.5 from (0,0,0,1) to (1,1,1,1) gives (0.5,0.5,0.5,1),
            // and t=2 gives (1,1,1,1).
            return new SColor(Color.Lerp(ToUnityColor(), b.ToUnityColor(), t));
        }

        internal Color ToUnityColor()
        {
            return new Color(R, G, B, A);
        }

        public bool Equals(SColor other)
        {
            // Channels are compared as exact floats, so a color with a NaN channel is not equal
            // even to itself.
            return other.R == R && other.G == G && other.B == B && other.A == A;
        }

        public override string ToString()
        {
            // The invariant culture keeps the decimal point a dot, so it never clashes with the
            // comma separator; for example (1,0.5,0,1) prints as "[1,0.5,0,1]".
            return "[" +
                R.ToString(CultureInfo.InvariantCulture) + "," +
                G.ToString(CultureInfo.InvariantCulture) + "," +
                B.ToString(CultureInfo.InvariantCulture) + "," +
                A.ToString(CultureInfo.InvariantCulture) + "]";
        }
    }
}
