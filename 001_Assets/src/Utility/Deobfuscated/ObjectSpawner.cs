using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace App
{
/// <summary>
/// General helpers: spawning copies, array and dictionary filling, validation of typed input, formatting,
/// bounds, mesh copies and welding, and snapshots. The overloaded names are kept as the callers spell them;
/// each overload does the job its callers need.
/// </summary>
internal static class ObjectSpawner
{
    private static readonly Regex EmailPattern = new Regex(@"^[A-Za-z0-9._%+'-]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)*\.[A-Za-z]{2,}$");

    /* Spawning */

    /// <summary>
    /// A copy of the object at the position and rotation.
    /// </summary>
    public static GameObject FillArray(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Object.Instantiate(original);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    public static GameObject InstantiateAt(GameObject original, Vector3 position, Quaternion rotation)
    {
        return FillArray(original, position, rotation);
    }

    public static GameObject Spawn(GameObject original, Vector3 position, Quaternion rotation)
    {
        return FillArray(original, position, rotation);
    }

    public static GameObject GetLocalClone(GameObject original, Vector3 position, Quaternion rotation)
    {
        return FillArray(original, position, rotation);
    }

    public static GameObject Instantiate(GameObject original)
    {
        return Object.Instantiate(original);
    }

    /* Arrays, lists and dictionaries */

    /// <summary>
    /// Sets every element to the value; returns the array.
    /// </summary>
    public static T[] FillArray<T>(T[] array, T value)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = value;
        }
        return array;
    }

    /// <summary>
    /// Index of the first item that matches, or -1.
    /// </summary>
    public static int FillArray<T>(IEnumerable<T> items, Func<T, bool> predicate)
    {
        int index = 0;
        foreach (T item in items)
        {
            if (predicate(item))
            {
                return index;
            }
            index++;
        }
        return -1;
    }

    /// <summary>
    /// Adds the value to the key's total.
    /// </summary>
    public static void FillArray<TKey>(IDictionary<TKey, float> totals, TKey key, float value)
    {
        float total;
        totals.TryGetValue(key, out total);
        totals[key] = total + value;
    }

    /// <summary>
    /// Runs the task on the thread pool.
    /// </summary>
    public static void FillArray(WaitCallback task)
    {
        ThreadPool.QueueUserWorkItem(task);
    }

    /* Validation of typed input */

    public static bool HasMinLength(string text, int minLength)
    {
        return !string.IsNullOrEmpty(text) && text.Length >= minLength;
    }

    public static bool FillArray(string text, int minLength)
    {
        return HasMinLength(text, minLength);
    }

    public static bool IsIntInRange(string text, int min, int max)
    {
        int value;
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value >= min && value <= max;
    }

    /// <summary>
    /// 12 to 19 digits that pass the Luhn check.
    /// </summary>
    public static bool IsValidCardNumber(string number)
    {
        if (string.IsNullOrEmpty(number) || number.Length < 12 || number.Length > 19)
        {
            return false;
        }
        int sum = 0;
        bool doubleIt = false;
        for (int i = number.Length - 1; i >= 0; i--)
        {
            int digit = number[i] - '0';
            if (digit < 0 || digit > 9)
            {
                return false;
            }
            if (doubleIt)
            {
                digit *= 2;
                if (digit > 9)
                {
                    digit -= 9;
                }
            }
            sum += digit;
            doubleIt = !doubleIt;
        }
        return sum % 10 == 0;
    }

    public static bool IsValidEmailAddress(string address)
    {
        return !string.IsNullOrEmpty(address) && EmailPattern.IsMatch(address.Trim());
    }

    /* Formatting */

    /// <summary>
    /// A price for a label: "N/A" when disabled (-1), "Free" when 0, else the number with group separators.
    /// </summary>
    public static string FillArray(int price)
    {
        if (price == -1)
        {
            return "N/A";
        }
        if (price == 0)
        {
            return "Free";
        }
        return price.ToString("N0");
    }

    /// <summary>
    /// When an event starts, relative to now: "On now", "Today at 7:30 PM", "Tomorrow at ...", the weekday
    /// within a week, else the date. noAMPM leaves out AM/PM (the caller adds the end time's).
    /// </summary>
    public static string FillArray(DateTime time, bool noAMPM)
    {
        if (time.Kind == DateTimeKind.Utc)
        {
            time = time.ToLocalTime();
        }
        DateTime now = DateTime.Now;
        if (time < now)
        {
            return "On now";
        }
        string clock = time.ToString(noAMPM ? "h:mm" : "h:mm tt");
        int days = (time.Date - now.Date).Days;
        if (days == 0)
        {
            return "Today at " + clock;
        }
        if (days == 1)
        {
            return "Tomorrow at " + clock;
        }
        if (days < 7)
        {
            return time.ToString("dddd ") + clock;
        }
        return time.ToString(time.Year != now.Year ? "d MMM yyyy " : "d MMMM ") + clock;
    }

    /// <summary>
    /// The colour as six hex digits, RRGGBB.
    /// </summary>
    public static string FillArray(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static string ColorToHex(Color color)
    {
        return FillArray((Color32)color);
    }

    /// <summary>
    /// Reads RRGGBB or RRGGBBAA, with or without '#'; text that is not hex reads as black.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.Trim().TrimStart('#');
        uint value;
        if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
        {
            value = 0;
        }
        if (hex.Length <= 6)
        {
            value = (value << 8) | 0xFF;
        }
        return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
    }

    /* Bounds */

    /// <summary>
    /// World bounds of all renderers of the object and its children (a unit box at the object if it has none).
    /// </summary>
    public static Bounds FillArray(GameObject obj)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return new Bounds(obj.transform.position, Vector3.one);
        }
        Bounds bounds = renderers[0].bounds;
        foreach (Renderer renderer in renderers)
        {
            bounds.Encapsulate(renderer.bounds);
        }
        return bounds;
    }

    /// <summary>
    /// The largest side of the box.
    /// </summary>
    public static float GetLargestSide(Bounds bounds)
    {
        Vector3 size = bounds.size;
        return Mathf.Max(size.x, Mathf.Max(size.y, size.z));
    }

    /// <summary>
    /// The 8 corners of the box.
    /// </summary>
    public static Vector3[] GetCorners(Bounds bounds)
    {
        return Vector3Utils.Vertices(bounds).ToArray();
    }

    /* Meshes */

    /// <summary>
    /// A copy of the mesh; keepSkinning keeps its bone weights and bind poses.
    /// </summary>
    public static Mesh InstantiateMesh(Mesh source, bool keepSkinning)
    {
        Mesh copy = new Mesh();
        copy.name = source.name;
        copy.vertices = source.vertices;
        copy.normals = source.normals;
        copy.tangents = source.tangents;
        copy.colors32 = source.colors32;
        copy.uv = source.uv;
        copy.uv2 = source.uv2;
        if (keepSkinning)
        {
            copy.boneWeights = source.boneWeights;
            copy.bindposes = source.bindposes;
        }
        copy.subMeshCount = source.subMeshCount;
        for (int i = 0; i < source.subMeshCount; i++)
        {
            copy.SetTriangles(source.GetTriangles(i), i);
        }
        copy.RecalculateBounds();
        return copy;
    }

    public static Mesh FillArray(Mesh source, bool keepSkinning)
    {
        return InstantiateMesh(source, keepSkinning);
    }

    /// <summary>
    /// Welds the vertices closer than the threshold into one (keeping the first one's UV). Normals and tangents
    /// are dropped; the caller recalculates them.
    /// </summary>
    public static void FillArray(Mesh mesh, float threshold)
    {
        Vector3[] vertices = mesh.vertices;
        Vector2[] uvs = mesh.uv;
        bool hasUvs = uvs != null && uvs.Length == vertices.Length;
        float sqrThreshold = threshold * threshold;
        List<Vector3> kept = new List<Vector3>();
        List<Vector2> keptUvs = new List<Vector2>();
        int[] remap = new int[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            int found = -1;
            for (int j = 0; j < kept.Count; j++)
            {
                if (Vector3Utils.SqrDistance(kept[j], vertices[i]) <= sqrThreshold)
                {
                    found = j;
                    break;
                }
            }
            if (found < 0)
            {
                found = kept.Count;
                kept.Add(vertices[i]);
                if (hasUvs)
                {
                    keptUvs.Add(uvs[i]);
                }
            }
            remap[i] = found;
        }
        int subMeshCount = mesh.subMeshCount;
        int[][] triangles = new int[subMeshCount][];
        for (int s = 0; s < subMeshCount; s++)
        {
            triangles[s] = mesh.GetTriangles(s);
            for (int t = 0; t < triangles[s].Length; t++)
            {
                triangles[s][t] = remap[triangles[s][t]];
            }
        }
        mesh.Clear();
        mesh.vertices = kept.ToArray();
        if (hasUvs)
        {
            mesh.uv = keptUvs.ToArray();
        }
        mesh.subMeshCount = subMeshCount;
        for (int s = 0; s < subMeshCount; s++)
        {
            mesh.SetTriangles(triangles[s], s);
        }
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Gives the mesh UVs: a planar projection of x and y (plus z on both), optionally normalised to the mesh's
    /// extents, or a spherical one around the centre; then scaled per axis.
    /// </summary>
    public static void SetupMesh(Mesh mesh, bool sphereMap, bool normalized, float scaleX, float scaleY, float scaleZ)
    {
        Vector3[] vertices = mesh.vertices;
        if (vertices.Length == 0)
        {
            return;
        }
        Bounds bounds = mesh.bounds;
        Vector3 extents = bounds.extents;
        Vector3 scaler = new Vector3(extents.x != 0f ? 1f / extents.x : 1f, extents.y != 0f ? 1f / extents.y : 1f, extents.z != 0f ? 1f / extents.z : 1f);
        Vector2[] uvs = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 v;
            if (sphereMap)
            {
                v = Quaternion.FromToRotation(Vector3.forward, vertices[i] - bounds.center).eulerAngles / 360f;
            }
            else
            {
                v = normalized ? Vector3.Scale(vertices[i], scaler) : vertices[i];
            }
            uvs[i] = new Vector2(scaleX * v.x + scaleZ * v.z, scaleY * v.y + scaleZ * v.z);
        }
        mesh.uv = uvs;
    }

    /* Textures */

    /// <summary>
    /// The render texture's pixels read into a new texture; keepReadable false frees the CPU copy after upload.
    /// </summary>
    public static Texture2D FillArray(RenderTexture renderTexture, bool keepReadable)
    {
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height);
        texture.ReadPixels(new Rect(0f, 0f, renderTexture.width, renderTexture.height), 0, 0, false);
        texture.Apply(false, !keepReadable);
        RenderTexture.active = previous;
        return texture;
    }

    /// <summary>
    /// A snapshot of the object, from the front-left and above, framed to its bounds, with only the layers in the mask.
    /// </summary>
    public static Texture2D FillArray(int cullingMask, GameObject item, float nearClip, float farClip, int width, int height)
    {
        GameObject cameraObject = new GameObject("TEMPORARY - SNAPSHOT CAMERA");
        Camera camera = cameraObject.AddComponent<Camera>();
        RenderTexture renderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        camera.targetTexture = renderTexture;
        camera.aspect = (float)width / height;
        camera.nearClipPlane = nearClip;
        camera.farClipPlane = farClip;
        camera.cullingMask = cullingMask;

        Bounds bounds = FillArray(item);
        camera.transform.rotation = Quaternion.Euler(15.5f, 140f, 0f);
        float distance = bounds.extents.magnitude / Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        camera.transform.position = bounds.center - camera.transform.forward * distance;
        camera.Render();

        Texture2D texture = FillArray(renderTexture, true);
        camera.targetTexture = null;
        Object.Destroy(cameraObject);
        renderTexture.Release();
        return texture;
    }
}
}
