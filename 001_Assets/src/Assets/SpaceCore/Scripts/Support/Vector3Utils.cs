using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Vector helpers: distances, and the conversions of vectors and rotations to and from the
/// float arrays and strings that network messages carry.
/// </summary>
public static class Vector3Utils
{
    public static float SqrDistance(this Vector3 a, Vector3 b)
    {
        float x = a.x - b.x;
        float y = a.y - b.y;
        float z = a.z - b.z;
        return x * x + y * y + z * z;
    }

    public static float Distance(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt(SqrDistance(a, b));
    }

    /// <summary>
    /// True when b is no further than range from a.
    /// </summary>
    public static bool InRange(this Vector3 a, Vector3 b, float range)
    {
        return SqrDistance(a, b) <= range * range;
    }

    public static float[] ToFloatArray(Vector3 v)
    {
        return new[] { v.x, v.y, v.z };
    }

    public static float[] ToFloatArray(Quaternion q)
    {
        return new[] { q.x, q.y, q.z, q.w };
    }

    public static Vector3 ArrayToVector(float[] values)
    {
        return new Vector3(values[0], values[1], values[2]);
    }

    public static Quaternion ArrayToQuaternion(float[] values)
    {
        return new Quaternion(values[0], values[1], values[2], values[3]);
    }

    /// <summary>
    /// Reads a vector written by Vector3.ToString(), "(x, y, z)".
    /// </summary>
    public static Vector3 StringToVector(string text)
    {
        float[] values = ParseFloats(text);
        return new Vector3(values[0], values[1], values[2]);
    }

    /// <summary>
    /// Reads a rotation written by Quaternion.ToString(), "(x, y, z, w)".
    /// </summary>
    public static Quaternion StringToQuaternion(string text)
    {
        float[] values = ParseFloats(text);
        return new Quaternion(values[0], values[1], values[2], values[3]);
    }

    /// <summary>
    /// The 8 corners of a box.
    /// </summary>
    public static IEnumerable<Vector3> Vertices(Bounds bounds)
    {
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        for (int i = 0; i < 8; i++)
        {
            yield return new Vector3((i & 4) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 1) == 0 ? min.z : max.z);
        }
    }

    private static float[] ParseFloats(string text)
    {
        string[] parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = float.Parse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        return values;
    }
}
