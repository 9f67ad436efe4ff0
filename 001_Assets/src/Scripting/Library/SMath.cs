using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;
using System;
using System.Linq;
using UnityEngine;

namespace TeldeVik.Scripting.Library
{
    /// <summary>
    /// Math library for scripts
    /// </summary>
    public class SMath
    {
        /// <summary>
        /// Script owner
        /// </summary>
        SScript owner;
        /// <summary>
        /// Math library
        /// </summary>
        /// <param name="sScript">Script owner</param>
        public SMath(SScript sScript)
        {
            owner = sScript;
        }

        /// <summary>
        /// Pi value
        /// </summary>
        public static readonly float Pi = 3.14159265358979f;
        /// <summary>
        /// Generate a random number between 0 and 1. Both inclusive.
        /// </summary>
        /// <returns>Random number between 0 and 1</returns>
        public static float Random()
        {
            return UnityEngine.Random.value;
        }
        /// <summary>
        /// Generate a random number between the given values.
        /// </summary>
        /// <param name="min">Minimum value</param>
        /// <param name="max">Maximum value</param>
        /// <returns>A random value between min and max</returns>
        public static float RandomRange(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }
        /// <summary>
        /// Generate a random number between the given values.
        /// </summary>
        /// <param name="min">Minimum value</param>
        /// <param name="max">Maximum value</param>
        /// <returns>A random value between min and max</returns>
        public static int RandomInteger(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }
        /// <summary>
        /// Returns the absolute value of f.
        /// </summary>
        /// <param name="v">The value to return the absolute of.</param>
        /// <returns>The absolute value of "f".</returns>
        public static float Abs(float v)
        {
            return Mathf.Abs(v);
        }
        /// <summary>
        /// Returns the absolute value of value.
        /// </summary>
        /// <param name="v">The value to return the absolute value of.</param>
        /// <returns>The absolute value of "value".</returns>
        public static int Abs(int v)
        {
            return Mathf.Abs(v);
        }
        /// <summary>
        /// Returns the arc-cosine of f - the angle in radians whose cosine is f.
        /// </summary>
        /// <param name="v">Value that represents a cosine. The given value range is between -1.0 to 1.0.</param>
        /// <returns>The arc-cosine of f in radians that ranges from 0.0 to pi.</returns>
        public static float Acos(float v)
        {
            return Mathf.Acos(v);
        }
        /// <summary>
        /// Compares two floating point values and returns true if they are similar.
        /// </summary>
        /// <param name="a">First floating point value</param>
        /// <param name="b"> Second floating point value</param>
        /// <returns>Returns true if a and b are approximately equal.</returns>
        public static bool Approximately(float a, float b)
        {
            return Mathf.Approximately(a, b);
        }
        /// <summary>
        ///Returns the arc-sine of f - the angle in radians whose sine is f.
        /// </summary>
        /// <param name="v">Value that represents a sine. The given value range is between -1.0 to 1.0.</param>
        /// <returns>The arc-sine of f in radians that ranges from -pi/2 to pi/2.</returns>        
        public static float Asin(float v)
        {
            return Mathf.Asin(v);
        }
        /// <summary>
        /// Returns the arc-tangent of f - the angle in radians whose tan is f.
        /// </summary>
        /// <param name="v">Value that represents a tan. The value range is all real numbers.</param>
        /// <returns>The arc-tangent of f in radians that ranges from -pi/2 to pi/2 .</returns>
        public static float Atan(float v)
        {
            return Mathf.Atan(v);
        }
        /// <summary>
        ///  Returns the angle in radians whose Tan is y/x.
        /// </summary>
        /// <param name="y">y coordinate.</param>
        /// <param name="x">x coordinate.</param>
        /// <returns>Angle in radians whose Tan is y/x that ranges from -pi to pi .</returns>
        public static float Atan2(float y, float x)
        {
            return Mathf.Atan2(y, x);
        }
        //
        // Return the nearest integer value that is greater than or equal to a value.
        // This corresponds to the function mathematical notation ⌈ ⌉.
        //
        /// <summary>
        /// Returns the smallest integer greater to or equal to f.
        /// </summary>
        /// <param name="v">A floating point value.</param>
        /// <returns>An integer value representing the smallest integer greater or equal to v.</returns>
        public static int Ceil(float v)
        {
            return Mathf.CeilToInt(v);
        }
        // Clamps a value between a minimum float and maximum float value.
        /// <summary>
        /// Clamps a value between a minimum float and maximum float value.
        /// </summary>
        /// <param name="v">The floating-point value to be limited.</param>
        /// <param name="min">The minimum value of float to be returned.</param>
        /// <param name="max">The maximum value of float to be returned.</param>
        /// <returns>The float result between the minimum and maximum values.</returns>
        public static float Clamp(float v, float min, float max)
        {
            return Mathf.Clamp(v, min, max);
        }
        /// <summary>
        /// Clamps a value between 0 and 1.
        /// </summary>
        /// <param name="v">The floating-point value to be limited.</param>
        /// <returns>A float result between 0 and 1.</returns>
        public static float Clamp01(float v)
        {
            return Mathf.Clamp01(v);
        }
        /// <summary>
        /// Returns the closest power of two value.
        /// </summary>
        /// <param name="v">An integer value.</param>
        /// <returns>The closest power of two integer value.</returns>
        public static int ClosestPowerOfTwo(int v)
        {
            return Mathf.ClosestPowerOfTwo(v);
        }
        /// <summary>
        /// Returns the cosine of angle f in radians
        /// </summary>
        /// <param name="v">An angle in radians.</param>
        /// <returns>A float value representing the cosine of angle v.</returns>
        public static float Cos(float v)
        {
            return Mathf.Cos(v);
        }
        /// <summary>
        /// Returns the shortest difference between two given angles.
        /// </summary>
        /// <param name="current">The current angle</param>
        /// <param name="target">The target angle</param>
        /// <returns>The shortest difference between the current and the target angle.</returns>
        public static float DeltaAngle(float current, float target)
        {
            return Mathf.DeltaAngle(current, target);
        }
        /// <summary>
        /// Returns e raised to the specified power.
        /// </summary>
        /// <param name="v">A value to be raised.</param>
        /// <returns>The value raised to power v.</returns>
        public static float Exp(float v)
        {
            return Mathf.Exp(v);
        }
        //
        // Return the nearest integer value that is less than or equal to a value.
        // This corresponds to the function mathematical notation ⌊ ⌋.
        //
        /// <summary>
        /// Returns the largest integer smaller than or equal to f
        /// </summary>
        /// <param name="v">A floating point value.</param>
        /// <returns>An integer value representing the largest integer smaller than or equal to f.</returns>
        public static int Floor(float v)
        {
            return Mathf.FloorToInt(v);
        }
        /// <summary>
        /// Converts the given value from gamma (sRGB) to linear color space.
        /// </summary>
        /// <param name="v">Value to convert.</param>
        /// <returns>Converted value.</returns>
        public static float GammaToLinearSpace(float v)
        {
            return Mathf.GammaToLinearSpace(v);
        }
        /// <summary>
        /// Calculates the linear parameter t that produces the interpolant value within the range [a, b].
        /// </summary>
        /// <param name="a">Start value.</param>
        /// <param name="b">End value.</param>
        /// <param name="value">Value between start and end.</param>
        /// <returns>The parameter T, where T is generally between 0 and 1.</returns>
        public static float InverseLerp(float a, float b, float value)
        {
            return Mathf.InverseLerp(a, b, value);
        }
        /// <summary>
        /// Check if the passed value is power of two.
        /// </summary>
        /// <param name="v">A value.</param>
        /// <returns>Returns true if the given value is a power of two.</returns>
        public static bool IsPowerOfTwo(int v)
        {
            return Mathf.IsPowerOfTwo(v);
        }
        /// <summary>
        /// Linearly interpolates between a and b by v.
        /// </summary>
        /// <param name="a">The start value.</param>
        /// <param name="b">The end value.</param>
        /// <param name="v">The interpolation value between the two floats.</param>
        /// <returns>The interpolated float result between the two float values</returns>
        public static float Lerp(float a, float b, float v)
        {
            return Mathf.Lerp(a, b, v);
        }
        /// <summary>
        /// Same as Lerp but makes sure the values interpolate correctly when they wrap around 360 degrees.
        /// </summary>
        /// <param name="a">The start float value.</param>
        /// <param name="b">The end float value.</param>
        /// <param name="v">The interpolation value between the two floats.</param>
        /// <returns>The interpolated float result between the two float values</returns>
        public static float LerpAngle(float a, float b, float v)
        {
            return Mathf.LerpAngle(a, b, v);
        }
        /// <summary>
        /// Linearly interpolates between a and b by v with no limit to v.
        /// </summary>
        /// <param name="a">The start float value.</param>
        /// <param name="b">The end float value.</param>
        /// <param name="v">The interpolation value between the two floats.</param>
        /// <returns>The interpolated float result between the two float values</returns>
        public static float LerpUnclamped(float a, float b, float v)
        {
            return Mathf.LerpUnclamped(a, b, v);
        }
        /// <summary>
        /// Converts the given value from linear to gamma (sRGB) color space.
        /// </summary>
        /// <param name="v">Value to convert.</param>
        /// <returns>Converted value.</returns>
        public static float LinearToGammaSpace(float v)
        {
            return Mathf.LinearToGammaSpace(v);
        }
        /// <summary>
        /// Returns natural (base e) logarithm of a specified number.
        /// </summary>
        /// <param name="v">A value.</param>
        /// <returns>The natural logarithm of the value v.</returns>
        public static float Log(float v)
        {
            return Mathf.Log(v);
        }
        /// <summary>
        /// Returns the logarithm of a specified number in a specified base.
        /// </summary>
        /// <param name="v">A float value.</param>
        /// <param name="p">Logarithm base to use for the calculation.</param>
        /// <returns>The logarithm of value v in logarithm base p.</returns>
        public static float Log(float v, float p)
        {
            return Mathf.Log(v, p);
        }
        /// <summary>
        /// Returns the 10-base logarithm of a specified number.
        /// </summary>
        /// <param name="v">A float value.</param>
        /// <returns>The logarithm of the specified number in logarithm base 10.</returns>
        public static float Log10(float v)
        {
            return Mathf.Log10(v);
        }
        /// <summary>
        /// Returns the greater of two float values.
        /// </summary>
        /// <param name="a">First float value.</param>
        /// <param name="b">Second float value</param>
        /// <returns>The greater of two float value.</returns>
        public static float Max(float a, float b)
        {
            return Mathf.Max(a, b);
        }
        /// <summary>
        /// Returns the smaller of two float values.
        /// </summary>
        /// <param name="a">First float value.</param>
        /// <param name="b">Second float value</param>
        /// <returns>Returns returns the smaller of two float value.</returns>
        public static float Min(float a, float b)
        {
            return Mathf.Min(a, b);
        }
        /// <summary>
        /// Moves a value current towards target.
        /// </summary>
        /// <param name="value">Start float value.</param>
        /// <param name="target">Value to move towards.</param>
        /// <param name="delta">The maximum change that should be applied to the value.</param>
        /// <returns>The new value which takes the given value and moves it towards the the target value by delta amount.</returns>
        public static float MoveTowards(float value, float target, float delta)
        {
            return Mathf.MoveTowards(value, target, delta);
        }
        /// <summary>
        /// Moves a value current towards target.
        /// </summary>
        /// <param name="value">Start float value.</param>
        /// <param name="target">Value to move towards.</param>
        /// <param name="delta">The maximum change that should be applied to the value.</param>
        /// <returns>The new value which takes the given angle and moves it towards the the target angle by delta amount.</returns>
        public static float MoveTowardsAngle(float value, float target, float delta)
        {
            return Mathf.MoveTowardsAngle(value, target, delta);
        }
        /// <summary>
        /// Returns the next power of two value.
        /// </summary>
        /// <param name="v">Integer value.</param>
        /// <returns>An integer value that is a power of two and is greater than given value.</returns>
        public static int NextPowerOfTwo(int v)
        {
            return Mathf.NextPowerOfTwo(v);
        }
        /// <summary>
        /// Generates 2D Perlin noise.
        /// </summary>
        /// <param name="x">X-coordinate of the sample point.</param>
        /// <param name="y">Y-coordinate of the sample point.</param>
        /// <returns>A float value of Perlin noise that lies between 0.0 and 1.0 (inclusive).</returns>
        public static float PerlinNoise(float x, float y)
        {
            return Mathf.PerlinNoise(x, y);
        }
        /// <summary>
        /// Returns the ping pong value of t, so that it moves back and forth between 0 and length.
        /// </summary>
        /// <param name="t">A float value.</param>
        /// <param name="length">Length of the interval.</param>
        /// <returns>Returns the calculated ping pong float value.</returns>
        public static float PingPong(float t, float length)
        {
            return Mathf.PingPong(t, length);
        }
        // Returns the value of a specified number raised to a specified power.
        /// <summary>
        /// Returns the value of a specified number raised to a specified power.
        /// </summary>
        /// <param name="value">Base floating point value.</param>
        /// <param name="pow">The power to raise the value to.</param>
        /// <returns>A float value representing value raised to the power pow.</returns>
        public static float Pow(float value, float pow)
        {
            return Mathf.Pow(value, pow);
        }
        /// <summary>
        /// Loops the value so that it is never larger than length and never smaller than 0.
        /// </summary>
        /// <param name="value">The value to loop</param>
        /// <param name="length">Length of the interval</param>
        /// <returns>Returns the looped value.</returns>
        public static float Repeat(float value, float length)
        {
            return Mathf.Repeat(value, length);
        }
        /// <summary>
        /// Returns f rounded to the nearest integer.
        /// </summary>
        /// <param name="value">A floating point value to round.</param>
        /// <returns>The value of c rounded to the nearest integer</returns>
        public static int Round(float value)
        {
            return Mathf.RoundToInt(value);
        }
        /// <summary>
        /// Returns the sign of value.
        /// </summary>
        /// <param name="value">A float value.</param>
        /// <returns>1 when value is positive or zero, -1 when value is negative</returns>
        public static float Sign(float value)
        {
            return Mathf.Sign(value);
        }
        /// <summary>
        /// Returns the sine of an angle.
        /// </summary>
        /// <param name="value">The angle, in radians</param>
        /// <returns>Returns the sin of value.</returns>
        public static float Sin(float value)
        {
            return Mathf.Sin(value);
        }
        /// <summary>
        /// Interpolates between a and b with smoothing at the limits. This function interpolates between two values similar to Mathf.Lerp, but with smoothing applied to the interpolation's limits, so the function will approach but never exceed a or b.
        /// </summary>
        /// <param name="from">Start Value</param>
        /// <param name="to">End Value</param>
        /// <param name="t">The value to interpolate between from and to</param>
        /// <returns>Returns an interpolated value</returns>
        public static float SmoothStep(float from, float to, float t)
        {
            return Mathf.SmoothStep(from, to, t);
        }
        /// <summary>
        /// Returns the square root of f.
        /// </summary>
        /// <param name="value">The value whose square root is to be returned.</param>
        /// <returns>Returns the Square root of f.</returns>
        public static float Sqrt(float value)
        {
            return Mathf.Sqrt(value);
        }
        /// <summary>
        /// Returns the tangent of angle f.
        /// </summary>
        /// <param name="value">The value whose tangent is to be returned.</param>
        /// <returns>Returns the tangent of angle f.</returns>
        public static float Tan(float value)
        {
            return Mathf.Tan(value);
        }
        
    }
}
