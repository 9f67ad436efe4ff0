/*
 * Editor window that lists every material used by renderers in the loaded scenes, ordered by
 * estimated texture size. For materials on the Standard shader it shows upload, file and runtime
 * sizes for each texture. Setup gathers the materials and, through GetAssetSizeEstimatedList,
 * fills the per-material size table while sorting. OnGUI then draws the list and, via
 * RenderTextureCell and GetFilesize, lazily fills the upload-size cache that its header totals
 * read. Refresh reruns Setup, which clears both tables and the estimator's caches first. A
 * separate menu command validates the selected scene object and uploads every loaded scene for it.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using System.Linq;

class ConvertToSubstanceWindow : EditorWindow
{
    private List<Material> _foundMaterials = new List<Material>();
    /// <summary>
    /// Estimated output bytes per material, written only by GetAssetSizeEstimatedList and summed in
    /// the OnGUI header.
    /// </summary>
    private Dictionary<Material, long> _matSizes = new Dictionary<Material, long>();
    private List<Texture2D> _replacingTextures = new List<Texture2D>();
    private Dictionary<Texture2D, Texture2D> _replacedTextures = new Dictionary<Texture2D, Texture2D>();
    /// <summary>
    /// On-disk byte length per texture, filled lazily by GetFilesize as cells are drawn, so the
    /// header's upload total covers only textures rendered so far.
    /// </summary>
    private readonly Dictionary<Texture, long> _cachedFilesizes = new Dictionary<Texture, long>();

    public TextureSizeEstimator TextureSizeEstimator
    {
        get { return _textureSizeEstimator; }
    }

    [MenuItem("Space/Tools/Debug/Force Scene Upload")]
    public static void ForceUpload()
    {
        // The settings component is read from the currently selected GameObject, so this command
        // relies on a scene object being selected.
        var builder = Selection.activeGameObject.GetComponent<SceneSaveSettingsBaseInternal>();

        string error = "";
        if (!SceneSaveSettingsEditorBaseInternal.ValidateScene(builder, out error))
        {
            EditorUtility.DisplayDialog("Invalid Scene", error, "OK");
            return;
        }
        
        Debug.Log("Uploading scene...");
        // Gathers every currently loaded scene, not just the active one, so the upload receives
        // the whole multi-scene setup.
        var scenes = new UnityEngine.SceneManagement.Scene[UnityEngine.SceneManagement.SceneManager.sceneCount];
        for (var i = 0; i < scenes.Length; i++)
        {
            scenes[i] = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
        }
        SceneSaveSettingsEditorBaseInternal.UploadItem(builder, scenes, false);
        
    }

    [MenuItem("Space/Tools/Substance/Bitmap2Material 3.1/Mass Conversion")]
    public static void Init()
    {
        ConvertToSubstanceWindow window = (ConvertToSubstanceWindow)GetWindow(typeof(ConvertToSubstanceWindow), false, "Mass Substance Conversion", true);

        // Setup runs before Show so the list is already populated on the first repaint.
        window.Setup();
        window.Show();

        window.minSize = new Vector2(200, 100);
    }

    /// <summary>
    /// Texture property names of Unity's Standard shader; OnGUI probes them in this order and draws
    /// one cell for each non-null texture.
    /// </summary>
    private class StandardPropertyNames
    {
        public const string Main = "_MainTex";
        public const string MetalSmoothness = "_MetallicGlossMap";
        public const string Bump = "_BumpMap";
        public const string Height = "_ParallaxMap";
        public const string AO = "_OcclusionMap";
        public const string Emission = "_EmissionMap";
        public const string DetailMask = "_DetailMask";
        public const string DetailMain = "_DetailAlbedoMap";
        public const string DetailBump = "_DetailNormalMap";
    }

    public void Setup()
    {
        _foundMaterials.Clear();
        _cachedFilesizes.Clear();
        _matSizes.Clear();
        // The estimator's caches are cleared too, so a refresh recomputes every size instead of
        // reusing earlier results.
        TextureSizeEstimator.CachedFilesizeReflectionRuntime.Clear();
        TextureSizeEstimator.CachedFilesizeReflectionStorage.Clear();

        // Only renderers in loaded scenes are found; a material shared by several renderers is
        // added once because of the Contains check.
        var renderers = FindObjectsOfType<Renderer>();
        foreach (Renderer r in renderers)
        {
            var mats = r.sharedMaterials;
            foreach (var m in mats)
            {
                if (!_foundMaterials.Contains(m))
                {
                    _foundMaterials.Add(m);
                }
            }
        }

        // OrderByDescending computes each key once, and computing it also records the material in
        // _matSizes as a side effect; null slots score 0 and sink to the end.
        _foundMaterials = _foundMaterials.OrderByDescending(mat => GetAssetSizeEstimatedList(mat)).ToList();
    }

    private Vector2 _scrollPosition;

    public void OnGUI()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Refresh"))
        {
            Setup();
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(GUI.skin.box);
        // Upload Size sums _cachedFilesizes, which is empty right after Setup and grows as
        // RenderTextureCell calls GetFilesize, so it settles only after a full draw.
        GUILayout.Label("Total Materials: " + _foundMaterials.Count + 
            " Upload Size: " + formatSize(_cachedFilesizes.Sum(kv => kv.Value)) +
            " Output Size (est.): " + formatSize(_matSizes.Sum(kv => kv.Value)));
        GUILayout.EndHorizontal();
        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
        foreach (var mat in _foundMaterials)
        {
            // Renderer slots can hold null materials, which Setup keeps in the list; they are
            // skipped here.
            if (mat == null)
            {
                continue;
            }
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            GUILayout.Label(mat.name);
            GUILayout.FlexibleSpace();
            GUILayout.Label("(" + mat.shader.name + ")");
            if (GUILayout.Button("Select", EditorStyles.miniButton, GUILayout.Width(60)))
            {
                Selection.activeObject = mat;
            }
            GUILayout.EndHorizontal();

            // Materials sized from their own asset file in GetAssetSizeEstimatedList never get an
            // entry, so no total is shown for them.
            if (_matSizes.ContainsKey(mat))
            {
                GUILayout.Label("Total Size: " + formatSize(_matSizes[mat]));
            }

            // ProceduralMaterial is checked before the shader name, so substances are never
            // offered for conversion.
            if (mat is ProceduralMaterial)
            {
                GUILayout.Label("Already a substance");
            }
            else if (mat.shader.name == "Standard")
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                var texture = mat.GetTexture(StandardPropertyNames.Main);
                if (texture != null) { RenderTextureCell(texture, "Albedo"); }
                texture = mat.GetTexture(StandardPropertyNames.MetalSmoothness);
                if (texture != null) { RenderTextureCell(texture, "Metal/Rough"); }
                texture = mat.GetTexture(StandardPropertyNames.Bump);
                if (texture != null) { RenderTextureCell(texture, "Normal"); }
                texture = mat.GetTexture(StandardPropertyNames.Height);
                if (texture != null) { RenderTextureCell(texture, "Height"); }
                texture = mat.GetTexture(StandardPropertyNames.AO);
                if (texture != null) { RenderTextureCell(texture, "Occlusion"); }
                texture = mat.GetTexture(StandardPropertyNames.Emission);
                if (texture != null) { RenderTextureCell(texture, "Emission"); }
                texture = mat.GetTexture(StandardPropertyNames.DetailMask);
                if (texture != null) { RenderTextureCell(texture, "Detail Mask"); }
                texture = mat.GetTexture(StandardPropertyNames.DetailMain);
                if (texture != null) { RenderTextureCell(texture, "Detail Albedo"); }
                texture = mat.GetTexture(StandardPropertyNames.DetailBump);
                if (texture != null) { RenderTextureCell(texture, "Detail Bump"); }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Button("Convert to Substance");
                GUILayout.EndHorizontal();
            }
            else
            {
                GUILayout.Label("Not Standard Shader");
            }
            GUILayout.EndVertical();
        }
        GUILayout.EndScrollView();
    }

    private void RenderTextureCell(Texture texture, string fieldName)
    {
        GUILayout.BeginVertical(GUILayout.Width(70));
        if (GUILayout.Button(new GUIContent(texture), GUILayout.Width(64), GUILayout.Height(64)))
        {
            Selection.activeObject = texture;
        }
        GUILayout.Label(fieldName, EditorStyles.miniBoldLabel, GUILayout.Width(64));
        // Up is the raw asset file size from GetFilesize, while FS and RS are the estimator's file
        // and runtime estimates.
        GUILayout.Label("Up: " + GetFilesize(texture), EditorStyles.miniLabel, GUILayout.Width(64));
        GUILayout.Label("FS: " + formatSize(TextureSizeEstimator.GetFileSizeForTexture(texture)), EditorStyles.miniLabel, GUILayout.Width(64));
        GUILayout.Label("RS: " + formatSize(TextureSizeEstimator.GetRuntimeSizeForTexture(texture)), EditorStyles.miniLabel, GUILayout.Width(64));
        GUILayout.EndVertical();
    }

    private string GetFilesize(Texture input)
    {
        // A cache hit returns without touching the file system, which matters because this runs on
        // every repaint for every visible cell.
        if (_cachedFilesizes.ContainsKey(input))
        {
            return formatSize(_cachedFilesizes[input]);
        }
        string path = AssetDatabase.GetAssetPath(input);
        // Textures with no asset path, or whose path has no file on disk, count as 0 bytes.
        long length = (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path)) ? new System.IO.FileInfo(path).Length : 0;
        _cachedFilesizes[input] = length;
        return formatSize(length);
    }

    private string formatSize(long input)
    {
        // Converts bytes to mebibytes with one decimal: 1,572,864 bytes gives 1.5 and prints as
        // "1.5mb", and anything under about 52,429 bytes shows as "0.0mb".
        return (input / (1024d * 1024d)).ToString("F1") + "mb";
    }

    private readonly TextureSizeEstimator _textureSizeEstimator = new TextureSizeEstimator();

    /// <summary>
    /// Returns the sort key for Setup: for a substance with an asset file, that file's length;
    /// otherwise the sum of the estimated file sizes of the material's textures, which is also
    /// stored in _matSizes.
    /// </summary>
    private float GetAssetSizeEstimatedList(Material mat)
    {
        if (mat == null)
        {
            return 0;
        }
        // A substance whose path is empty or has no file falls through and is sized by its
        // textures like any other material.
        if (mat is ProceduralMaterial)
        {
            var path = AssetDatabase.GetAssetPath(mat);
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                var info = new System.IO.FileInfo(path);
                return info.Length;
            }
        }
        // Sums estimated file sizes, not upload sizes, for every non-null texture: textures
        // estimated at 2,097,152 and 1,048,576 bytes give 3,145,728, shown as 3.0mb.
        var a = ShaderUtilInterface.GetTextures(mat);
        var size = 0L;
        foreach (var t in a)
        {
            if (t == null)
            {
                continue;
            }
            size += _textureSizeEstimator.GetFileSizeForTexture(t);
        }
        // Written even when the sum is 0, so a material with no textures still shows a total of
        // 0.0mb.
        _matSizes[mat] = size;
        return size;
    }
}
