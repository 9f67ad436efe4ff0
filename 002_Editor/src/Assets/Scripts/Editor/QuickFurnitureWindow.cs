/*
 * Turns models into furniture items: each root object gets furniture and virtual-good components
 * and a main collider picked by bounds volume, and is saved as a prefab asset under Assets. Two
 * entry points share MakeItemFurniture and ConvertItemToPrefab. One is a menu command that
 * processes the current selection and asks before converting each object. The other is a window
 * whose OnGUI collects a source, a name and a description and then calls Execute. Execute either
 * copies a model file into the project and loads it or uses a chosen asset, then instantiates it,
 * converts the clone and selects the resulting prefab.
 */
using UnityEngine;
using UnityEditor;
using space.ValviVik;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public class QuickFurnitureWindow : EditorWindow
{
    /// <summary>
    /// Toolbar labels; the chosen index goes into SelectedType, where 0 means copy a model file
    /// from disk and 1 means use an existing GameObject asset.
    /// </summary>
    internal static readonly string[] ImportType = new string[] { "From File", "From GameObject" };
    internal int SelectedType = 0;
    internal string InputModelPath = "";
    internal string InputTexturePath = "";
    internal string ItemName = "";
    internal string ItemDescription = "";
    /// <summary>
    /// Source asset for the conversion; set by the object field or, in file mode, by Execute after
    /// importing the copied file.
    /// </summary>
    internal GameObject ConvertToModel = null;

    [MenuItem("Space/Quick Start/Furniture/Make furniture from selection")]
    public static void MakeSelectionFurniture()
    {
        bool yesToAll = false;
        bool converted = false;
        List<GameObject> flats = new List<GameObject>();
        // Only selected GameObjects with no parent are processed; a selected child object is
        // skipped.
        foreach (var selected in Selection.objects.Where(o => o is GameObject).Cast<GameObject>().Where(go => go.transform.parent == null))
        {
            // Components are added before any prefab conversion, so the prefab written below
            // already contains them.
            MakeItemFurniture(selected);
            if (PrefabUtility.GetPrefabType(selected) != PrefabType.Prefab)
            {
                if (!yesToAll)
                {
                    // DisplayDialogComplex returns 0 for Yes, 1 for No and 2 for All; No leaves
                    // the object unconverted and out of the new selection.
                    int result = EditorUtility.DisplayDialogComplex("Convert to prefab?", "This model is not a prefab, would you like to turn it into one automatically?", "Yes", "No", "All");
                    if (result == 2)
                    {
                        // After All, every later non-prefab object in this run is converted
                        // without asking.
                        yesToAll = true;
                        converted = true;
                        flats.Add(ConvertItemToPrefab(selected));
                    }
                    else if (result == 0)
                    {
                        converted = true;
                        flats.Add(ConvertItemToPrefab(selected));
                    }
                }
                else
                {
                    converted = true;
                    flats.Add(ConvertItemToPrefab(selected));
                }
            }
            else
            {
                flats.Add(selected);
            }
        }

        // The notice follows any run that converted something until the user picks the second
        // button, which makes DisplayDialog return false and stores the flag in EditorPrefs.
        if (converted && !EditorPrefs.GetBool("sine.space.editor.quickfurniture.prefabnote"))
        {
            if (!EditorUtility.DisplayDialog("Converted to prefab", "Some or all of the objects you converted were turned into prefabs. A prefab is basically a short-hand way of saying they were written to files on your hard-drive, and not stored in the scene.\n\nTo find the converted versions (which can be uploaded), look for the 'Teldevik Prefabs' directory in your Project Panel.", "Got it", "Don't show this notice again"))
            {
                EditorPrefs.SetBool("sine.space.editor.quickfurniture.prefabnote", true);
            }
        }

        Selection.objects = flats.ToArray(); // Re-select the flattened objects
    }

    private static GameObject ConvertItemToPrefab(GameObject root)
    {
        if (!Directory.Exists(Path.Combine("Assets", "Teldevik Prefabs")))
            Directory.CreateDirectory(Path.Combine("Assets", "Teldevik Prefabs"));

        // Characters not allowed in file names become '-', e.g. a root named "Table/Large" is
        // saved as "Table-Large.prefab".
        string file = root.name + ".prefab";
        foreach (var c in Path.GetInvalidFileNameChars())
        {
            file = file.Replace(c, '-');
        }
        // GenerateUniqueAssetPath adds a numeric suffix when the path is taken, so an existing
        // prefab of that name stays and the new one gets a distinct name.
        string uniqueFilename = AssetDatabase.GenerateUniqueAssetPath(Path.Combine(Path.Combine("Assets", "Teldevik Prefabs"), file));

        // ConnectToPrefab links the passed scene object to the new asset; the returned value is
        // the asset, not the scene instance.
        var asPrefab = PrefabUtility.CreatePrefab(uniqueFilename, root, ReplacePrefabOptions.ConnectToPrefab);
        return asPrefab;
    }

    /// <summary>
    /// Adds the furniture and virtual-good components through AddDerivedType and sets the good's
    /// type, category and a default name taken from the object before SetDefaults runs.
    /// </summary>
    public static void MakeItemFurniture(GameObject root)
    {
        var furnitureBase = MiscEditorHelpers.AddDerivedType<RoomFurnitureBaseInternal>(root, "RoomFurniture");
        var virtualGood = MiscEditorHelpers.AddDerivedType<VirtualGoodBaseInternal>(root, "VirtualGood");
        virtualGood.Type = ContentType.Furniture;
        if (virtualGood.Description == null)
            virtualGood.Description = new VirtualGoodDescription();
        virtualGood.Description.Name = root.name;
        virtualGood.Category = "Furniture/Others";
        virtualGood.SetDefaults();

        if (root.GetComponentInChildren<Collider>() != null)
        {
            // The largest collider on root or its children, ranked by the volume of its world
            // bounds, becomes the main collider.
            var collider = root.GetComponentsInChildren<Collider>().OrderByDescending(c => MiscHelpers.GetVolume(c.bounds)).First();
            furnitureBase.MainCollider = collider;
        }
        else
        {
            // With no collider anywhere, the largest renderer's object gets a convex MeshCollider;
            // First() needs at least one Renderer under root and throws InvalidOperationException
            // without one.
            var renderer = root.GetComponentsInChildren<Renderer>().OrderByDescending(c => MiscHelpers.GetVolume(c.bounds)).First();

            var meshCollider = renderer.gameObject.AddComponent<MeshCollider>();
            meshCollider.convex = true;

            furnitureBase.MainCollider = meshCollider;
        }

        furnitureBase.PlaceOnFloor = true;
    }

    [MenuItem("Space/Quick Start/Import Furniture")]
    public static void Init()
    {
        // GetWindow reuses an open window of this type or creates a dockable one, then focuses it.
        var window = (QuickFurnitureWindow)GetWindow(typeof(QuickFurnitureWindow), false, "Furniture Import", true);
        window.titleContent = new GUIContent("Furniture Import");
        window.Show();
    }

    private void Execute()
    {
        if (CreatorSettings.Stored == null)
        {
            EditorUtility.DisplayDialog("Error", "Please fill in your creator settings first (Space -> Upload Settings)", "OK");
            return;
        }

        if (SelectedType == 0)
        {
            if (!Directory.Exists("Assets/Imported Content"))
                Directory.CreateDirectory("Assets/Imported Content");

            if (!File.Exists(InputModelPath))
            {
                EditorUtility.DisplayDialog("Error", "The filename of the selected model does not exist", "OK");
                return;
            }

            // A unique project path keeps earlier imports of the same file name; Refresh makes
            // Unity import the copy before LoadAssetAtPath can return it.
            var id = AssetDatabase.GenerateUniqueAssetPath("Assets/Imported Content/" + Path.GetFileName(InputModelPath));
            File.Copy(InputModelPath, id);
            AssetDatabase.Refresh();
            ConvertToModel = AssetDatabase.LoadAssetAtPath<GameObject>(id);
            // Switching to mode 1 makes the rest of Execute, and the toolbar, treat the imported
            // asset like a chosen GameObject.
            SelectedType = 1;
        }

        if (ConvertToModel == null)
        {
            EditorUtility.DisplayDialog("Error", "Cannot import model: Model is missing", "OK");
            return;
        }

        Debug.Log("Loading model...");

        // The components are added to a scene clone at the origin, so the source asset itself is
        // left unchanged.
        var model = (GameObject)Instantiate(ConvertToModel, Vector3.zero, Quaternion.identity);

        MeshFilter filter = model.GetComponentInChildren<MeshFilter>();
        SkinnedMeshRenderer skinnedMeshRenderer = model.GetComponentInChildren<SkinnedMeshRenderer>();

        if (!(filter != null || skinnedMeshRenderer != null))
        {
            EditorUtility.DisplayDialog("Error", "Game Object has no MeshFilter, or SkinnedMeshRenderer.", "OK");
            return;
        }

        MakeItemFurniture(model);

        var goodInfo = model.GetComponent<VirtualGoodBaseInternal>();
        // These fields replace the name MakeItemFurniture took from the clone, e.g.
        // "Chair(Clone)", though that clone name still gives the prefab file
        // "Chair(Clone).prefab".
        goodInfo.Description.Name = ItemName;
        goodInfo.Description.Description = ItemDescription;

        Selection.activeObject = ConvertItemToPrefab(model);

        EditorUtility.DisplayDialog("Converted Furniture", "The selected item has been converted to a furniture prefab, and placed in the 'Teldevik Prefabs' directory in your project view; where you can upload it.", "Got it");
    }

    /// <summary>
    /// Immediate-mode UI rebuilt on every pass; each control returns the current value, which is
    /// written back into its field, and each Begin call needs its End in the same pass.
    /// </summary>
    public void OnGUI()
    {
        EditorGUILayout.HelpBox("This is a new experimental feature, please give us your feedback in the forum!", MessageType.Info);
        EditorGUILayout.LabelField("Load File From", EditorStyles.boldLabel);
        GUILayout.BeginVertical(GUI.skin.box);
        SelectedType = GUILayout.Toolbar(SelectedType, ImportType);

        if (SelectedType == 0)
        {
            GUILayout.BeginHorizontal();
            InputModelPath = GUILayout.TextField(InputModelPath, GUILayout.ExpandWidth(true));
            if (GUILayout.Button("Open...", GUILayout.Width(60)))
            {
                InputModelPath = EditorUtility.OpenFilePanelWithFilters("Open clothing model", System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), new string[] { "All Models", "fbx,obj,blend,3ds,dxf,skp,dae,ma,mb,max,c4d" });
            }
            GUILayout.EndHorizontal();
        }
        else if (SelectedType == 1)
        {
            // With allowSceneObjects set to false, only project assets can be picked here.
            ConvertToModel = EditorGUILayout.ObjectField(ConvertToModel, typeof(GameObject), false) as GameObject;
        }
        GUILayout.EndVertical();
        GUILayout.BeginVertical(GUI.skin.box);

        EditorGUILayout.LabelField("Item Name", EditorStyles.boldLabel);
        ItemName = GUILayout.TextField(ItemName);

        EditorGUILayout.LabelField("Item Description", EditorStyles.boldLabel);
        ItemDescription = GUILayout.TextArea(ItemDescription, GUILayout.Height(70));

        if (GUILayout.Button("Create Item", GUILayout.Height(40)))
        {
            Execute();
        }

        GUILayout.EndVertical();
    }
}
