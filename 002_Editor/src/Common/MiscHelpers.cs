/*
 * Editor-side grab bag of static helpers and extension methods for Unity objects, collections,
 * strings and meshes. Most methods stand alone, with a few links: the snapshot methods render
 * through a throwaway camera and read the result back through GrabTexture, SwapMaterialsTo fills
 * its arrays with Populate, and the GameObject InstantiateCopy overloads chain into each other.
 * The texture readers point RenderTexture.active at their source, because ReadPixels reads from
 * the active target, and restore the previous target before returning. The debug timestamp is the
 * only static value any method writes.
 */
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Experimental.Rendering;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using UnityEditor;

internal static class MiscHelpers {
  private static Plane[] VisibilityPlanes;
  private static int VisibilityFrameCount = 0;
  /* - - - - - - - - - - - - - - - - - -
  | DEBUG
  * ---------------------*/
  private static float _lastDebugTime = -1f;
  /// <summary>
  /// Logs at most once per second of game time and drops the calls in between; nothing is queued.
  /// Example: a call at 2.0 logs, a call at 2.5 is dropped because -1 check 2.0 &lt; 1.5 fails, and
  /// a call at 3.1 logs. Because the stamp starts at -1, the first message appears only once
  /// Time.time is above 0.
  /// </summary>
  public static void RateLimitedDebug(string text) {
    if (_lastDebugTime < Time.time - 1f) {
      _lastDebugTime = Time.time;
      Debug.Log(text);
    }
  }
  /* - - - - - - - - - - - - - - - - - -
  | AABB VALUES
  * ---------------------*/
  public static float GetVolume(Bounds b) {
    // Multiplies the three edge lengths, so a flat box with one zero edge gives 0.
    Vector3 size = b.size;
    return size.x * size.y * size.z;
  }
  public static string FormatDateForEvent(DateTime time, bool noAMPM = false) {
    // UTC inputs are moved to local time first so that every comparison below is made against
    // DateTime.Now in the same zone.
    if (time.Kind == DateTimeKind.Utc) time = time.ToLocalTime();
    string text = "";
    TimeSpan ago = time - DateTime.Now;
    if (time >= DateTime.Now) {
      // Under one full day ahead, the weekday names decide the wording. Example: now Monday 22:00
      // and time Tuesday 09:00 is 11 hours ahead, floor gives 0 and the names differ, so the
      // result is "Tomorrow at 9:00 AM".
      if (Mathf.FloorToInt((float)ago.TotalDays) == 0) {
        if (time.ToString("dddd") == DateTime.Now.ToString("dddd"))
          text = "Today at " + time.ToString(noAMPM ? "h:mm" : "h:mm tt");
        else
          text = "Tomorrow at " + time.ToString(noAMPM ? "h:mm" : "h:mm tt");
      } else {
        // Beyond the first day, times less than 6 days ahead show the weekday name. Later times
        // show day and month, and the year only when it differs from the current year. noAMPM only
        // affects the Today and Tomorrow formats.
        if (Mathf.FloorToInt((float)ago.TotalDays) == 1 && time.ToString("dddd") == DateTime.Now.ToString("dddd"))
          text = "Tomorrow at " + time.ToString(noAMPM ? "h:mm" : "h:mm tt");
        else if (ago.TotalDays < 6)
          text = time.ToString("dddd h:mm tt");
        else if (time.Year != DateTime.Now.Year)
          text = time.ToString("d MMM yyyy h:mm tt");
        else
          text = time.ToString("d MMMM h:mm tt");
      }
    } else text = time.ToString("On now");
    return text;
  }
  /// <summary>
  /// Blits into a temporary render texture first, so a texture that is not CPU-readable can still
  /// be read back. The temporary target is released and the previously active target restored
  /// afterwards.
  /// </summary>
  public static Color32[] GetPixels32RT(this Texture2D texture) {
    var tmp = RenderTexture.GetTemporary(texture.width, texture.height);
    Graphics.Blit(texture, tmp);

    var currentActive = RenderTexture.active;
    RenderTexture.active = tmp;
    // The scratch texture only carries the pixels out of ReadPixels and is destroyed as soon as
    // they are copied into the array.
    var tex = new Texture2D(texture.width, texture.height);
    tex.ReadPixels(new Rect(0, 0, (float)texture.width, (float)texture.height), 0, 0, false);
    var pixels = tex.GetPixels32();
    Object.DestroyImmediate(tex);
    RenderTexture.active = currentActive;
    RenderTexture.ReleaseTemporary(tmp);
    return pixels;
  }
  /// <summary>
  /// Reads the given render texture directly, with no blit, swapping the active target only for the
  /// duration of ReadPixels.
  /// </summary>
  public static Color32[] GetPixels32RT(this RenderTexture texture) {
    var currentActive = RenderTexture.active;
    RenderTexture.active = texture;
    var tex = new Texture2D(texture.width, texture.height);
    tex.ReadPixels(new Rect(0, 0, (float)texture.width, (float)texture.height), 0, 0, false);
    var pixels = tex.GetPixels32();
    Object.DestroyImmediate(tex);
    RenderTexture.active = currentActive;
    return pixels;
  }
  /* - - - - - - - - - - - - - - - - - -
  | SPHERICAL HARMONICS
  * ---------------------*/
  public static float[] GetFloats(this SphericalHarmonicsL2 target) {
    // Packs channel-interleaved, so index = coefficient * 3 + channel. For example, coefficient 2
    // on the green channel (1) lands at index 7. Coefficients 0 through 7 are covered, giving 24
    // floats.
    float[] values = new float[24];
    int index = 0;
    for (int coefficient = 0; coefficient < 8; coefficient++) {
      for (int channel = 0; channel < 3; channel++) {
        values[index++] = target[channel, coefficient];
      }
    }
    return values;
  }
  /// <summary>
  /// Reverses GetFloats using the same index = coefficient * 3 + channel layout. The input needs at
  /// least 24 entries or the loop throws IndexOutOfRangeException; extra entries are ignored.
  /// Anything not written keeps the zero of the default value.
  /// </summary>
  public static SphericalHarmonicsL2 ToHarmonics(this float[] harmonics) {
    int index = 0;
    SphericalHarmonicsL2 result = default(SphericalHarmonicsL2);
    for (int coefficient = 0; coefficient < 8; coefficient++) {
      for (int channel = 0; channel < 3; channel++) {
        result[channel, coefficient] = harmonics[index++];
      }
    }
    return result;
  }
  /* - - - - - - - - - - - - - - - - - -
  | THREADING
  * ---------------------*/
  public static void ThreadPoolOrInline(WaitCallback task) {
    // Always queues on the .NET thread pool with a null state argument. The task runs off Unity's
    // main thread, so it must not call main-thread-only Unity APIs.
    ThreadPool.QueueUserWorkItem(task);
  }
  /* - - - - - - - - - - - - - - - - - -
  | TEXTURE FROM RENDERTEXTURE
  * ---------------------*/
  public static Texture2D GrabTexture(this RenderTexture renderTexture, bool keepReadable = true) {
    // GPU-only fast path, taken when the result need not stay readable and the platform can copy a
    // render texture into a texture. Graphics.CopyTexture does not fill the texture's CPU-side
    // copy, so GetPixels on this result would not return the rendered image.
    if (!keepReadable && (SystemInfo.copyTextureSupport & CopyTextureSupport.RTToTexture) ==
        CopyTextureSupport.RTToTexture) {
      int height = renderTexture.height;
      int width = renderTexture.width;
      var tex = new Texture2D(width, height, renderTexture.graphicsFormat, TextureCreationFlags.None);
      Graphics.CopyTexture(renderTexture, tex);
      return tex;
    }
    // CPU readback path, used whenever keepReadable is true or the GPU copy is unsupported.
    var currentActive = RenderTexture.active;
    RenderTexture.active = renderTexture;
    int height_ = renderTexture.height;
    int width_ = renderTexture.width;
    var tex_= new Texture2D(width_, height_);
    try {
      // Passes true to recalculate mipmaps. If a SecurityException is thrown it is only logged,
      // and the texture is still returned without the read pixels.
      tex_.ReadPixels(new Rect(0, 0, (float)width_, (float)height_), 0, 0, true);
    }
    catch (System.Security.SecurityException) {
      Debug.Log("Unable to composite avatar due to SecurityException");
    }
    // Compression happens only for non-readable results, before the upload below.
    if (!keepReadable) tex_.Compress(true);
    // Uploads with mipmaps. When keepReadable is false, the CPU copy is discarded at this point.
    tex_.Apply(true, !keepReadable);
    RenderTexture.active = currentActive;
    return tex_;
  }
  /* - - - - - - - - - - - - - - - - - -
  | SCREENSHOT
  * ---------------------*/
  public static Texture2D TakeScreenShot(LayerMask mask, Vector3 position, Quaternion rotation, float minDrawDist = .1f, float maxDrawDist = 100, bool orthoGraphic = false, 
  float orthoSize = 1, int resolutionWidth = 1024, int resolutionHeight = 1024) {
    // Builds a temporary camera and a render texture with a 24-bit depth buffer, renders once, and
    // copies the image out as a readable texture. The camera and render texture are destroyed
    // before returning, so the caller owns only the returned texture and must destroy it.
    // orthoSize is used only when orthoGraphic is true.
    var cameraGameObject = new GameObject("TEMPORARY - SNAPSHOT CAMERA");
    var camera = cameraGameObject.AddComponent<Camera>();
    // Set explicitly from the requested resolution, e.g. 1920 x 1080 gives 1.777.
    camera.aspect = (float)resolutionWidth / resolutionHeight;
    var renderTexture = new RenderTexture(resolutionWidth, resolutionHeight, 24, RenderTextureFormat.ARGB32);
    camera.targetTexture = renderTexture;
    camera.transform.position = position;
    camera.transform.rotation = rotation;
    if (orthoGraphic) { camera.orthographic = true; camera.orthographicSize = orthoSize; }
    camera.nearClipPlane = minDrawDist;
    camera.farClipPlane = maxDrawDist;
    camera.cullingMask = mask;
    camera.Render();
    // The rendered image stays in renderTexture after the camera is gone, so it can still be
    // grabbed.
    Object.DestroyImmediate(cameraGameObject);
    var texture = renderTexture.GrabTexture();
    // Release frees the GPU memory, and DestroyImmediate then removes the object itself.
    renderTexture.Release();
    Object.DestroyImmediate(renderTexture);
    return texture;
  }
  /// <summary>
  /// Renders the item's combined renderer bounds from a fixed viewing direction into a
  /// square-by-default texture. The same create, render, grab and destroy sequence as the
  /// pose-based overload is used.
  /// </summary>
  public static Texture2D TakeScreenShot(LayerMask mask, GameObject item, float minDrawDist = .1f, float maxDrawDist = 100, 
  int resolutionWidth = 1024, int resolutionHeight = 1024) {
    var cameraGameObject = new GameObject("TEMPORARY - SNAPSHOT CAMERA");
    var camera = cameraGameObject.AddComponent<Camera>();
    camera.aspect = (float)resolutionWidth / resolutionHeight;
    var renderTexture = new RenderTexture(resolutionWidth, resolutionHeight, 24, RenderTextureFormat.ARGB32);
    camera.targetTexture = renderTexture;
    camera.nearClipPlane = minDrawDist;
    camera.farClipPlane = maxDrawDist;
    var renderers = item.GetComponentsInChildren<Renderer>();
    // First() throws InvalidOperationException when the item has no Renderer in its hierarchy.
    // Starting from the first renderer keeps the union from including the world origin.
    Bounds bound = renderers.First().bounds;
    foreach (var renderer in renderers) bound.Encapsulate(renderer.bounds);
    // This provisional position only affects the visibility test below, since the camera is moved
    // again after the distance is computed.
    camera.transform.position = item.transform.position + new Vector3(-.7834253f,.9985f,.9625f);
    camera.transform.rotation = Quaternion.Euler(15.5f, 140, 0);

    // this is kinda a hack
    var size = Mathf.Lerp(bound.size.y, bound.MaxSize(), .5f);
    // Size is the midpoint between the bounds' height and largest edge, grown by 1.2 when the
    // bounds fall outside the provisional frustum. Example: height 2 and largest edge 4 give 3, or
    // 3.6 if not visible; the orthographic size is then s * sqrt(2) / 2, about 2.55.
    var isVisible = GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), bound);
    if (!isVisible) size *= 1.2f;
    camera.orthographicSize = Mathf.Sqrt(size*size + size*size) / 2;

    // calculate position
    float distanceFromAABBCenter = bound.size.magnitude * .5f / Mathf.Tan(camera.fieldOfView * .5f * Mathf.Deg2Rad);
    var targetCenter = bound.center;
    // Backs off along the view axis so that the bounds' center lies on the camera's forward line.
    camera.transform.position = targetCenter + camera.transform.forward * distanceFromAABBCenter * -1;
    var boundsCorners = bound.GetBoundsCorners();
    // Projects all eight corners; each corner above or below the pixel height multiplies size by
    // 1.4, so the growth compounds.
    foreach (var corner in boundsCorners) {
      var point = camera.WorldToScreenPoint(corner);
      if (point.y > camera.pixelHeight || point.y < 0) size *= 1.4f;
    }

    camera.cullingMask = mask;
    camera.Render();
    var texture = renderTexture.GrabTexture();
    Object.DestroyImmediate(cameraGameObject);
    renderTexture.Release();
    Object.DestroyImmediate(renderTexture);
    return texture;
  }
  /* - - - - - - - - - - - - - - - - - -
  | LISTS
  * ---------------------*/
  public static IList<T> Swap<T>(this IList<T> list, int indexA, int indexB) {
    T tmp = list[indexA]; 
    list[indexA] = list[indexB]; 
    list[indexB] = tmp;
    return list;
  }
  /// <summary>
  /// Checks against Array.Length, which is the total element count, so for multidimensional arrays
  /// this is a flat index bound.
  /// </summary>
  public static bool InRange(this Array checker, int index) {
    if (index < 0 || index >= checker.Length)
      return false;
    return true;
  }
  /// <summary>
  /// -1 and 0 are the special values; any other number is formatted with group separators in the
  /// current culture, e.g. 12345 becomes "12,345" in en-US and -5 becomes "-5".
  /// </summary>
  public static string FormatPrice(this int price) {
    if (price == -1) return "N/A";
    if (price == 0) return "Free";
    return price.ToString("N0");
  }
  /* - - - - - - - - - - - - - - - - - -
  | MATERIAL MICROSERVICE
  * ---------------------*/
  public static void SwapMaterialsTo(this GameObject obj, Material m) {
    // GetComponentsInChildren without includeInactive skips inactive objects. Each renderer keeps
    // its slot count but every slot now holds the same material m.
    var meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();
    foreach (var meshRenderer in meshRenderers)
      meshRenderer.materials = new Material[meshRenderer.materials.Length].Populate(m);
    var skinMeshRenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
    foreach (var meshRenderer in skinMeshRenderers)
      meshRenderer.materials = new Material[meshRenderer.materials.Length].Populate(m);
  }
  /* - - - - - - - - - - - - - - - - - -
  | BOUNDS
  * ---------------------*/
  public static Bounds GetWorldBounds(this GameObject obj) {
    // A hierarchy without renderers gets a unit cube at the object's position instead of an empty
    // box.
    Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
    if (renderers.Length == 0)
      return new Bounds(obj.transform.position, Vector3.one);
    // Seeding with a zero-size box at the first renderer's center, rather than a default Bounds,
    // keeps the world origin out of the union.
    Bounds bounds = new Bounds(renderers[0].bounds.center, Vector3.zero);
    foreach (Renderer renderer in renderers)
      bounds.Encapsulate(renderer.bounds);
    return bounds;
  }
  public static float MaxSize(this Bounds b) {
    return Mathf.Max(b.size.x, b.size.y, b.size.z);
  }
  /// <summary>
  /// Returns the 8 corners of the bounding box
  /// </summary>
  public static Vector3[] GetBoundsCorners(this Bounds b) {
    Vector3 min = b.min;
    Vector3 max = b.max;
    // Corner index bits: 4 selects max x, 2 selects max y and 1 selects max z. Index 6, for
    // example, is (max.x, max.y, min.z).
    return new Vector3[]
    {
        new(min.x, min.y, min.z),
        new(min.x, min.y, max.z),
        new(min.x, max.y, min.z),
        new(min.x, max.y, max.z),
        new(max.x, min.y, min.z),
        new(max.x, min.y, max.z),
        new(max.x, max.y, min.z),
        new(max.x, max.y, max.z),
          };
  }
  /* - - - - - - - - - - - - - - - - - -
  | VECTOR3s
  * ---------------------*/
  public static Vector3[] SmoothCurve(Vector3[] inputs, int iterations = 2) {
    // Each pass turns n points into 2n - 1 and keeps both endpoints, so the default two passes
    // take 3 points to 5 and then 9. With iterations of 0 or less, the input array itself is
    // returned. An empty input throws, because the new array length would be -1.
    for (int i = 0; i < iterations; i++) {
      Vector3[] smoothedPoints = new Vector3[(inputs.Length * 2) - 1];
      for (int j = 1; j < smoothedPoints.Length - 1; j++) {
        int k = j/2;
        // k = j / 2 picks the neighbouring pair. For inputs A, B, C, indexes 1 through 3 get
        // (A+B)/2, (B+C)/2 and (B+C)/2, giving A, AB, BC, BC, C.
        smoothedPoints[j] = (inputs[k] + inputs[k + 1]) / 2;
      }
      smoothedPoints[0] = inputs[0];
      smoothedPoints[smoothedPoints.Length - 1] = inputs[^1];
      inputs = smoothedPoints;
    }
    return inputs;
  }
  public static Vector3[] QuasiRandomDistribution(Bounds bounds, int points) {
    var minBound = bounds.center - bounds.extents;
    var maxBound = bounds.center + bounds.extents;
    var grid = new Vector3[points];
    return grid;
  }
  /* - - - - - - - - - - - - - - - - - -
  | MESH TANGENTS
  * ---------------------*/
  public static void CalculateMeshTangents(this Mesh mesh) {
    //speed up math by copying the mesh arrays
    int[] triangles = mesh.triangles;
    // Needs uv and normals arrays at least as long as vertices, otherwise the indexing below
    // throws.
    Vector3[] vertices = mesh.vertices;
    Vector2[] uv = mesh.uv;
    Vector3[] normals = mesh.normals;
    
    //variable definitions
    int triangleCount = triangles.Length;
    int vertexCount = vertices.Length;
  
    Vector3[] tan1 = new Vector3[vertexCount];
    Vector3[] tan2 = new Vector3[vertexCount];
  
    Vector4[] tangents = new Vector4[vertexCount];
  
    // For each triangle, solves for the tangent (sdir) and bitangent (tdir) from position and UV
    // deltas and adds them to all three of its vertices. Example: positions (0,0,0), (1,0,0),
    // (0,1,0) with identical UVs give s1 = 1, t2 = 1, r = 1, sdir = (1,0,0) and tdir = (0,1,0).
    for (long a = 0; a < triangleCount; a += 3)
    {
      long i1 = triangles[a + 0];
      long i2 = triangles[a + 1];
      long i3 = triangles[a + 2];
        
      Vector3 v1 = vertices[i1];
      Vector3 v2 = vertices[i2];
      Vector3 v3 = vertices[i3];
        
      Vector2 w1 = uv[i1];
      Vector2 w2 = uv[i2];
      Vector2 w3 = uv[i3];
        
      float x1 = v2.x - v1.x;
      float x2 = v3.x - v1.x;
      float y1 = v2.y - v1.y;
      float y2 = v3.y - v1.y;
      float z1 = v2.z - v1.z;
      float z2 = v3.z - v1.z;
        
      float s1 = w2.x - w1.x;
      float s2 = w3.x - w1.x;
      float t1 = w2.y - w1.y;
      float t2 = w3.y - w1.y;
        
      // Inverse of the triangle's UV-space determinant. A triangle with zero UV area divides by
      // zero and puts non-finite values into its vertices' sums.
      float r = 1.0f / (s1 * t2 - s2 * t1);
        
      Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
      Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
        
      // Vertices shared by several triangles accumulate every contribution; the sum is normalized
      // only in the second loop.
      tan1[i1] += sdir;
      tan1[i2] += sdir;
      tan1[i3] += sdir;
        
      tan2[i1] += tdir;
      tan2[i2] += tdir;
      tan2[i3] += tdir;
    }
  
    for (long a = 0; a < vertexCount; a++)
    {
      Vector3 n = normals[a];
      Vector3 t = tan1[a];
        
      // Normalizes n, then makes t unit length and perpendicular to n.
      Vector3.OrthoNormalize(ref n, ref t);
      tangents[a].x = t.x;
      tangents[a].y = t.y;
      tangents[a].z = t.z;
        
      // w stores handedness: -1 when the accumulated bitangent points against cross(n, t), as with
      // mirrored UVs. In the example above, n = (0,0,1) and t = (1,0,0) give a cross of (0,1,0),
      // whose dot with tdir is 1, so w = 1.
      tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
    }
    mesh.tangents = tangents;
  }
  /* - - - - - - - - - - - - - - - - - -
  | CONVERTING (HEX / COLOR)
  * ---------------------*/
  public static string ColorToHex(Color32 color) {
    // Alpha is dropped and there is no leading '#'; each channel becomes two uppercase digits,
    // e.g. (255, 128, 0) gives "FF8000".
    string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    return hex;
  }
  /// <summary>
  /// Reads only the first six hex digits after an optional '#', so an alpha pair such as in
  /// "FF800080" is ignored and alpha is always 255. Fewer than six characters throws
  /// ArgumentOutOfRangeException, and a non-hex digit throws FormatException.
  /// </summary>
  public static Color HexToColor(string hex) {
    if (hex.StartsWith("#")) {
      hex = hex.Remove(0, 1);
    }
    byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
    byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
    byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
    return new Color32(r, g, b, 255);
  }
  /* - - - - - - - - - - - - - - - - - -
  | VALIDATION
  * ---------------------*/
  public static bool ValidateString(this string text, int minLength) {
    // Null or empty fails even when minLength is 0 or negative.
    if (String.IsNullOrEmpty(text)) {
      return false;
    }
    return text.Length >= minLength;
  }
  /// <summary>
  /// The round-trip comparison rejects forms int.TryParse accepts but that are not canonical, such
  /// as "007", "+5" or " 5".
  /// </summary>
  public static bool ValidateNumeric(this string number) {
    int value = 0;
    if (!int.TryParse(number, out value))
      return false;
    return value.ToString() == number;
  }
  /// <summary>
  /// The bounds are inclusive and there is no round-trip check here, so " 42" passes for a range
  /// containing 42.
  /// </summary>
  public static bool ValidateNumeric(this string number, int min, int max) {
    int value = 0;
    if (!int.TryParse(number, out value))
      return false;
    return value >= min && value <= max;
  }
  public static bool ValidateCreditCard(this string number) {
    if (String.IsNullOrEmpty(number)) {
      return false;
    }
    // The pattern requires digits only, with no spaces or dashes, which the digit arithmetic below
    // relies on.
    var regex = new Regex(@"^(?:4[0-9]{12}(?:[0-9]{3})?|5[1-5][0-9]{14}|6(?:011|5[0-9][0-9])[0-9]{12}|3[47][0-9]{13}|3(?:0[0-5]|[68][0-9])[0-9]{11}|(?:2131|1800|35\d{3})\d{11})$");
    if (!regex.IsMatch(number)) {
      return false;
    }

    // Adding multipliers[j] to j gives the digit sum of 2 * j. Example: 7 doubles to 14, whose
    // digit sum is 5, and 7 + (-2) = 5.
    int[] multipliers = { 0, 1, 2, 3, 4, -4, -3, -2, -1, 0 };
        
    int sum = 0;
    var chars = number.ToCharArray();
    for (int i = chars.Length - 1; i > -1; i--)
    {
      // Subtracting 48, the code of '0', turns the character into its digit value.
      int j = chars[i] - 48;
      sum += j;
      // (i - Length) % 2 is -1 for the rightmost digit and 0 for the second from the right, so
      // every second digit counting from the right is doubled.
      if (((i - chars.Length) % 2) == 0)
        sum += multipliers[j];
    }
    return (sum % 10 == 0);
  }
  /* - - - - - - - - - - - - - - - - - -
  | INSERTION (Array / HashTable)
  * ---------------------*/
  public static Bounds[] RemoveAt(this Bounds[] array, int index) {
    // Returns a new array one shorter and leaves the original untouched; an invalid index throws
    // ArgumentOutOfRangeException.
    List<Bounds> list = new List<Bounds>(array);
    list.RemoveAt(index);
    return list.ToArray();
  }
  public static void AddOrSet<T>(this Dictionary<T, float> dictionary, T key, float value) {
    // An existing key is increased rather than replaced, e.g. {a: 2} with AddOrSet(a, 3) becomes
    // {a: 5}.
    if (dictionary.ContainsKey(key)) dictionary[key] += value;
    else dictionary[key] = value;
  }
  /* - - - - - - - - - - - - - - - - - -
  | MERGING
  * ---------------------*/
  public static void Merge(this Hashtable table, Hashtable other) {
    // Values from other overwrite shared keys, and keys only in table are kept.
    foreach (var k in other.Keys) table[k] = other[k];
  }
  /* - - - - - - - - - - - - - - - - - -
  | INSTANTIATE
  * ---------------------*/
  public static GameObject InstantiateCopy(this GameObject c)                                                              => UnityEngine.Object.Instantiate(c);
  /// <summary>
  /// Routes to the three-argument overload with identity rotation.
  /// </summary>
  public static GameObject InstantiateCopy(this GameObject c, Vector3 position)                                            => c.InstantiateCopy(position, Quaternion.identity);
  /// <summary>
  /// The clone has no parent, and the position and rotation are then set in world space.
  /// </summary>
  public static GameObject InstantiateCopy(this GameObject c, Vector3 position, Quaternion rotation) {
    GameObject newInstance = UnityEngine.Object.Instantiate(c);
    newInstance.transform.position = position;
    newInstance.transform.rotation = rotation;
    return newInstance;
  }
  public static Material InstantiateCopy(this Material c)                                                                  => UnityEngine.Object.Instantiate(c);
  /* - - - - - - - - - - - - - - - - - -
  | COMPARING
  * ---------------------*/
  public static DateTime Min(DateTime x, DateTime y) => x.ToUniversalTime() < y.ToUniversalTime() ? x : y;
  /// <summary>
  /// Comparison is done in UTC so that Local and Utc values order correctly; the chosen argument is
  /// returned unchanged with its original Kind. On a tie, both Min and Max return y.
  /// </summary>
  public static DateTime Max(DateTime x, DateTime y) => x.ToUniversalTime() > y.ToUniversalTime() ? x : y;
  public static TimeSpan Max(TimeSpan x, TimeSpan y) => x > y ? x : y;
  /* - - - - - - - - - - - - - - - - - -
  | RANDOM UTILITIES
  * ---------------------*/
  public static int Sum(params bool[] bools) => bools.Count(b => b);
  /// <summary>
  /// Per-frame chance is deltaTime / period, so when called once per frame it fires on average once
  /// per occurEverySeconds. Example: 5 seconds at 60 fps gives about 0.0033 per frame. Once
  /// deltaTime reaches the period, the chance is at least 1 and it always fires.
  /// </summary>
  public static bool ProbabilityDuringUpdate(float occurEverySeconds) {
    float chancePerSecond = (1/occurEverySeconds) * Time.deltaTime;
    return Random.value < chancePerSecond;
  }
  /// <summary>
  /// The exponent moves from power at level 0 to higherPower at maxLevels. Example: value 100,
  /// level 15, baseLevel 5, powers 1 and 2, divisor 10 and 30 levels give exponent 1.5, 20^1.5 ≈
  /// 89.44, / 10 * 100 ≈ 894.4, floored to 894.
  /// </summary>
  public static int LevelCurveAscending(int value, int level, int baseLevel, float power, float higherPower, float divisor, int maxLevels = 30) 
  => Mathf.FloorToInt(Mathf.Pow(level + baseLevel, Mathf.Lerp(power, higherPower, (float)level/maxLevels)) / divisor * value);
  /// <summary>
  /// Example: baseValue 100, logarithm base 2 and divisor 2 give log2(100) ≈ 6.64, / 2 ≈ 3.32,
  /// floored to 3 and then clamped.
  /// </summary>
  public static int LevelCurve(int baseValue, float logarithm, float divisor, int minimum, int maximum) 
  => Mathf.Clamp(Mathf.FloorToInt(Mathf.Log(baseValue, logarithm) / divisor), minimum, maximum);
  /// <summary>
  /// Maps the share of true flags linearly onto min to max and floors it. Example: min 0, max 10
  /// with 3 of 4 true gives 7.5, which becomes 7.
  /// </summary>
  public static int Range(int min, int max, params bool[] bools) => Mathf.Clamp(min + Mathf.FloorToInt((float)bools.Count(b => b) / bools.Length * (max - min)), min, max);
  /// <summary>
  /// Concatenation is lazy; none of the sequences are enumerated until the result is consumed.
  /// </summary>
  public static IEnumerable<T> ConcatMany<T>(this T enumerable, params T[] others) where T : IEnumerable<T> {
    IEnumerable<T> ans = enumerable;
    foreach (T obj in others) { ans = ans.Concat(obj); }
    return ans;
  }
  public static byte[] ToByteArray(this BitArray bits) {
    // Rounds up to whole bytes, so 10 bits need 2 bytes. BitArray.CopyTo places bit 0 in the least
    // significant bit of byte 0.
    byte[] bytes = new byte[(bits.Length + 7) / 8];
    bits.CopyTo(bytes, 0);
    return bytes;
  }
  public static bool[] ToBitArray(this BitArray bits) {
    // Yields one bool per bit, in bit order.
    bool[] bytes = new bool[bits.Length];
    bits.CopyTo(bytes, 0);
    return bytes;
  }
  /* - - - - - - - - - - - - - - - - - -
  | RANDOM VALUES
  * ---------------------*/
  public static T RandomItem<T>(this T[] array) => array.Length == 0 ? default : array[Random.Range(0, array.Length)];
  /// <summary>
  /// An empty collection yields default(T). The int overload of Random.Range excludes the maximum,
  /// so every index from 0 to Count - 1 can be chosen.
  /// </summary>
  public static T RandomItem<T>(this IList<T> array) => array.Count == 0 ? default : array[Random.Range(0, array.Count)];
  /// <summary>
  /// Example: 0.256 gives "26%". Mathf.RoundToInt rounds halves to even, so 0.125 gives "12%".
  /// </summary>
  public static string Percentage(this float value) => Mathf.RoundToInt(value * 100) + "%";
  /// <summary>
  /// theta is in radians: 0 gives (radius, 0) and pi/2 gives (0, radius).
  /// </summary>
  public static Vector2 CalculateCirclePosition(float radius, float theta) {
    return new Vector2(Mathf.Cos(theta) * radius, Mathf.Sin(theta) * radius);
  }
  /* - - - - - - - - - - - - - - - - - -
  | CODE SAVERS
  * ---------------------*/
  public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) =>
      dictionary.ContainsKey(key) ? dictionary[key] : defaultValue;
  public static void AddOrSet<T>(this Dictionary<T, int> dictionary, T key, int value) {
    // Like the float version, an existing key accumulates rather than being overwritten.
    if (dictionary.ContainsKey(key)) dictionary[key] += value;
    else dictionary[key] = value;
  }
  /// <summary>
  /// Every slot gets the same value, which for reference types means the same instance. The same
  /// array is returned for chaining.
  /// </summary>
  public static T[] Populate<T>(this T[] arr, T value) {
    for (int i = 0; i < arr.Length; i++) arr[i] = value;
    return arr;
  }
  /// <summary>
  /// A new GUID in hyphenated 36-character form.
  /// </summary>
  public static string GetRandomString() => Guid.NewGuid().ToString();
  public static void Shuffle<T>(this IList<T> list) {
    var n = list.Count;
    while (n > 1) {
      n--;
      // Fisher-Yates from the end. The maximum n + 1 is exclusive, so k can equal n, letting an
      // element stay in place. Lists with 0 or 1 items are left unchanged.
      var k = Random.Range(0, n+1);
      var value = list[k];
      list[k] = list[n];
      list[n] = value;
    }
  }
  /// <summary>
  /// When nothing matches, the result is the item count rather than -1, e.g. 3 for three
  /// non-matching items. Enumeration stops at the first match.
  /// </summary>
  public static int FindIndex<T>(this IEnumerable<T> items, Predicate<T> predicate) {
    int index = 0;
    foreach (var I in items) {
      if (predicate(I)) break;
      index++;
    }
    return index;
  }
  public static Transform Root(this Transform target) {
    // Walks parent links up to the top-most transform; a transform without a parent is its own
    // root.
    var transform = target.transform;
    while (transform.parent != null) transform = transform.parent;
    return transform;
  }
  public static GameObject Root(this GameObject target) {
    var transform = target.transform;
    while (transform.parent != null) transform = transform.parent;
    return transform.gameObject;
  }
  public static T GetOrAddComponent<T>(this MonoBehaviour target) where T : Component {
    // Looks only on the same GameObject, not on children, and adds a new component when none is
    // found.
    var component = target.GetComponent<T>();
    if (component == null) component = target.gameObject.AddComponent<T>();
    return component;
  }
  public static T GetOrAddComponent<T>(this GameObject target) where T : Component {
    var component = target.GetComponent<T>();
    if (component == null) component = target.AddComponent<T>();
    return component;
  }
  public static void ForEachChild(this Transform target, Action<Transform> child) {
    // Depth-first and post-order: every descendant is visited before target itself. For A with
    // children B and C, the callback sees B, C, A.
    for (int i = 0; i < target.transform.childCount; i++) target.transform.GetChild(i).ForEachChild(child);
    child(target);
  }
  /* - - - - - - - - - - - - - - - - - -
  | MESH RELATED METHODS
  * ---------------------*/
  public static void AutoWeld(this Mesh mesh, float threshold) {
    // Keeps the first vertex of each cluster: a vertex is dropped when it lies within threshold of
    // any already-kept vertex, and the kept vertex's UV survives. The mesh needs a uv array, or
    // mesh.uv[i] throws.
    var verts = mesh.vertices;
    var newVerts = new List<Vector3>();
    var newUVs = new List<Vector2>();
    int i = 0;
    foreach (var vert in verts) {
      bool welded = false;
      foreach (var v in newVerts) {
        if (Vector3.Distance(v, vert) <= threshold) {
          welded = true;
          break;
        }
      }
      if (!welded) {
        newVerts.Add(vert);
        newUVs.Add(mesh.uv[i]);
      }
      i++;
    }
    var tris = mesh.triangles;
    // Each triangle index is remapped to the first kept vertex within threshold of its original
    // position. A match always exists because every dropped vertex was within threshold of a kept
    // one. Triangles can end up with repeated indices.
    for (var i2 = 0; i2 < tris.Length; i2++) {
      for (var j = 0; j < newVerts.Count; j++) {
        if (Vector3.Distance(newVerts[j], verts[tris[i2]]) <= threshold) {
          tris[i2] = j;
          break;
        }
      }
    }
    // Clearing first lets a shorter vertex array be assigned while the old triangles still
    // reference higher indices. Normals, tangents and colors are not restored afterwards.
    mesh.Clear();
    mesh.vertices = newVerts.ToArray();
    mesh.triangles = tris;
    mesh.uv = newUVs.ToArray();
    mesh.RecalculateBounds();
  }
  public static void CreateUVs(this Mesh mesh, bool sphereMap = false, bool normalized = true,
      float scaleX = 1, float scaleY = 1, float scaleZ = 1) {
    // Planar mode gives u = scaleX * x + scaleZ * z and v = scaleY * y + scaleZ * z, with
    // positions optionally multiplied by 1 / extents (1 on zero-extent axes). Example: vertex
    // (1,2,3) with extents (1,2,3) normalizes to (1,1,1), giving UV (2, 2).
    var extents = mesh.bounds.extents;
    var center = mesh.bounds.center;
    var scaler = new Vector3(extents.x != 0 ? 1 / extents.x : 1, extents.y != 0 ? 1 / extents.y : 1,
        extents.z != 0 ? 1 / extents.z : 1);
    var verts = mesh.vertices;
    // A mesh without vertices is left untouched.
    if (verts.Length == 0) return;
    var uvs = new Vector2[verts.Length];
    for (var i = 0; i < verts.Length; i++) {
      Vector3 v;
      if (!sphereMap) {
        v = verts[i];
        if (normalized) v = Vector3.Scale(verts[i], scaler);
      }
      else {
        // Sphere mode takes the Euler angles, in degrees, of the rotation from forward to the
        // vertex direction seen from the bounds center, then scales them by 1 / 360.
        v = Quaternion.FromToRotation(Vector3.forward, verts[i] - center).eulerAngles;
        v /= 360.0f;
      }
      uvs[i].x = scaleX * v.x + scaleZ * v.z;
      uvs[i].y = scaleY * v.y + scaleZ * v.z;
    }
    mesh.uv = uvs;
  }
  public static void SolveTangents(Mesh theMesh) {
    // Delegates to Unity's built-in tangent solver, unlike CalculateMeshTangents above.
    theMesh.RecalculateTangents();
  }
  public static Mesh Copy(this Mesh oldMesh, bool weights = true) {
    if (weights) {
      Mesh newMesh;
      // Vertices are listed before triangles because initializer assignments run in order, and
      // triangles are checked against the vertex count. Only the uv and uv2 channels are carried
      // over.
      if (oldMesh.subMeshCount == 1) newMesh = new Mesh {
        vertices = oldMesh.vertices, colors32 = oldMesh.colors32, bounds = oldMesh.bounds,
        bindposes = oldMesh.bindposes, boneWeights = oldMesh.boneWeights, normals = oldMesh.normals,
        tangents = oldMesh.tangents, uv = oldMesh.uv, uv2 = oldMesh.uv2,
        triangles = oldMesh.triangles
      };
      else {
        newMesh = new Mesh {
          vertices = oldMesh.vertices, colors32 = oldMesh.colors32, bounds = oldMesh.bounds,
          bindposes = oldMesh.bindposes, boneWeights = oldMesh.boneWeights, normals = oldMesh.normals,
          tangents = oldMesh.tangents, uv = oldMesh.uv, uv2 = oldMesh.uv2,
        };
        // subMeshCount must be set before SetTriangles can target index N above 0.
        newMesh.subMeshCount = oldMesh.subMeshCount;
        for (var N = 0; N < oldMesh.subMeshCount; N++) newMesh.SetTriangles(oldMesh.GetTriangles(N), N);
      }
      return newMesh;
    }
    // Without weights, bindposes and bone weights are left out, and the triangles getter merges
    // all submeshes into a single one.
    return new Mesh {
      vertices = oldMesh.vertices, colors32 = oldMesh.colors32, bounds = oldMesh.bounds, normals = oldMesh.normals,
      tangents = oldMesh.tangents, uv = oldMesh.uv, uv2 = oldMesh.uv2,
      triangles = oldMesh.triangles
    };
  }
  /* - - - - - - - - - - - - - - - - - -
  | STRING CHECKS
  * ---------------------*/
  public static bool IsValidEmail(this string target) {
    const string patternLenient = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
    var regex = new Regex(patternLenient, RegexOptions.IgnoreCase);
    return regex 
        .IsMatch(target);
  }
}
