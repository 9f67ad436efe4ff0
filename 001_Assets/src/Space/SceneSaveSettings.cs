/*
 * Checks, configures and submits a region scene from a custom Unity inspector for
 * SceneSaveSettingsBaseInternal. OnInspectorGUI is the hub. It draws the serialized fields. Its
 * Reserve button calls RegionServiceManager.Allocate to fill RegionIDSaved and RegionURLSaved. It
 * runs UpdateInfo to fill the counters the report tab reads, and routes tool buttons to
 * ApplyCompressionSettings, AssignDetailLayers and GetUploadReport. Submission runs ValidateScene
 * first, which needs a reserved region ID among other checks, and only then UploadItem, which
 * creates the item ID, rebuilds the database, saves, packs the scenes into a temp zip and submits
 * it. ApplyCompressionSettings gathers the asset paths that root objects depend on and calls
 * ApplyTextureSettings or ApplyAudioSettings once per build target name, reimporting only the
 * assets whose settings changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using SpaceUnityLib;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
#pragma warning disable 618


/// <summary>
/// The attribute makes Unity draw every SceneSaveSettingsBaseInternal component with this editor,
/// so the inherited target field is always that component.
/// </summary>
[CustomEditor(typeof(SceneSaveSettingsBaseInternal))]
public class SceneSaveSettingsEditorBaseInternal:Editor
{
    #region Inspector
    
    /// <summary>
    /// Index of the Platform Settings toolbar tab: 0 Standalone, 1 Mobile, 2 WebGL, 3 Console. The
    /// switch in OnInspectorGUI relies on this order.
    /// </summary>
    public int SelectedPlatform=0;
    /// <summary>
    /// Filled by UpdateInfo. A value of 0 doubles as "not gathered yet", because OnInspectorGUI
    /// calls UpdateInfo whenever TotalObjects is zero.
    /// </summary>
    public int TotalRoots=0;
    public int TotalObjects=0;
    public int TotalMeshColliders=0;
    /// <summary>
    /// Index of the report toolbar tab: 0 shows the Info counters, 1 shows the Script List built
    /// from _scripts.
    /// </summary>
    public int SelectedReport=0;
    /// <summary>
    /// Both flags are set by UpdateInfo and are only read for export modes other than MultiBundle,
    /// where they trigger recommendation boxes.
    /// </summary>
    public bool HasNavMesh = false;
    public bool HasReflectionProbe = false;
    /// <summary>
    /// Distinct MonoBehaviour types found in the scene, sorted by name. It stays empty until
    /// UpdateInfo first runs, so the Script List tab shows nothing before then.
    /// </summary>
    private List<Type> _scripts=new List<Type>();
    /// <summary>
    /// Status glyph drawn beside the reservation label. It is tinted green when a region ID is
    /// saved and red otherwise.
    /// </summary>
    private const string _targetSymbol = "⦿";
    /// <summary>
    /// Fully opaque tint colours, assigned to GUI.contentColor around single labels and restored
    /// right after.
    /// </summary>
    private static readonly Color32 _colRed = new Color32(255, 0, 0, 255);
    private static readonly Color32 _colYellow = new Color32(255, 255, 0, 255);
    private static readonly Color32 _colGreen = new Color32(0, 255, 0, 255);
    
    /// <summary>
    /// Runs the upload checks in a fixed order and stops at the first failure, putting a readable
    /// message in error. It returns true only when every check passes. It is static so the submit
    /// button can call it with just the component. It can also save the open scenes as a side
    /// effect, after asking the user.
    /// </summary>
    public static bool ValidateScene(SceneSaveSettingsBaseInternal settings, out string error)
    {
        error = "";
        // The API key check comes first, so nothing in the scene is searched or saved when no key
        // is stored.
        if (CreatorSettings.Stored == null || string.IsNullOrEmpty(CreatorSettings.Stored.CuratorAPIKey))
        {
            error =
                "You must fill in your space API key. Use the 'Space -> Upload Settings' menu to modify your upload settings.";
            return false;
        }

        // FindObjectsOfType only sees active objects in the loaded scenes, so a spawn landmark on
        // an inactive object does not count.
        bool hasSpawnPoint = FindObjectsOfType<LandmarkBehaviourBaseInternal>().Any(i => i.SpawnPoint);
        if (!hasSpawnPoint)
        {
            error = "Scene must contain a landmark with the 'Spawn Point' property set";
            return false;
        }

        // For any mode except MultiBundle the || short-circuits and the check passes without
        // searching. In MultiBundle mode, at least one DynamicLoadingControlBaseInternal must have
        // RequiredDownload set.
        bool hasDLC = settings.Mode != ExportType.MultiBundle || FindObjectsOfType<DynamicLoadingControlBaseInternal>().Any(i => i.RequiredDownload);
        if (!hasDLC)
        {
            error = "If export mode is Multi Bundle, a 'Dynamic Loading Control' component is required, and at least one object must be marked as 'Required'";
            return false;
        }


        // GameObject.Find matches active objects by exact name, so these two checks only catch
        // objects still called PlayerChar or Main Camera.
        if (GameObject.Find("PlayerChar") != null)
        {
            error = "Please remove the 'PlayerChar' from this scene prior to uploading.";
            return false;
        }
        if (GameObject.Find("Main Camera") != null)
        {
            error = "Please remove the 'Main Camera' object prior to uploading.";
            return false;
        }

        // Prompts when the scene has unsaved edits or has never been saved, which shows as an
        // empty currentScene path. Answering Yes saves every open scene and all assets, then the
        // remaining checks go on. Answering No fails validation.
        if (EditorApplication.isSceneDirty || string.IsNullOrEmpty(EditorApplication.currentScene))
        {
            if (EditorUtility.DisplayDialog("Save your scene?","This scene needs to be saved prior to upload, save now?", "Yes","No"))
            {
                bool success = EditorSceneManager.SaveOpenScenes();
                AssetDatabase.SaveAssets();
            }
            else
            {
                error = "Please save your scene prior to uploading";
                return false;
            }
        }
        // Iterative mode means the editor bakes lighting automatically. Such scenes are refused
        // until baking is switched to manual.
        if (Lightmapping.giWorkflowMode == Lightmapping.GIWorkflowMode.Iterative)
        {
            error="You must uncheck 'auto' in the Lighting Bake window, and Build lightmaps manually.";
            return false;
        } 
        // The virtual good must sit on the same GameObject as these settings and be typed as a
        // Region.
        var vg = settings.GetComponent<space.ValviVik.VirtualGoodBaseInternal>();
        if (vg == null)
        {
            error = "Missing Virtual Good";
            return false;
        }
        if (vg.Type != space.ValviVik.ContentType.Region)
        {
            error = "The virtual good must be set to 'Region' in the type field";
            return false;
        }

        // A scene that is for sale needs at least one floor. Both branches then run the same
        // per-floor checks, so a not-for-sale scene may have zero floors but its floors must still
        // be valid.
        if (!vg.NotForSale)
        {
            var floors = FindObjectsOfType<RoomFloorBaseInternal>();
            if (floors.Length == 0)
            {
                error = "If a scene is marked 'For Sale', it must contain at least one valid Room Floor component.";
                return false;
            }

            foreach (var m in floors)
            {
                // The floor name serves as its id, so names must be unique. Each floor is compared
                // with every other, so n floors cost up to n×n comparisons. For example, floors
                // named A, B, A fail at the first A, with A in the message.
                if (floors.Any(i => i.name == m.name && i != m))
                {
                    error = "This scene contains floors with duplicate id (" + m.name + ")";
                    return false;
                }

                // Validate fills error itself, so the floor's own message is passed straight back
                // to the caller.
                if (!m.Validate(out error))
                {
                    return false;
                }
            }
        }
        else
        {
            var floors = FindObjectsOfType<RoomFloorBaseInternal>();
            foreach (var m in floors)
            {
                if (floors.Any(i => i.name == m.name && i != m))
                {
                    error = "This scene contains floors with duplicate id (" + m.name + ")";
                    return false;
                }

                if (!m.Validate(out error))
                {
                    return false;
                }
            }
        }

        // A seat fails only when all three animation fields are null. Setting any one of them is
        // enough.
        var seats = FindObjectsOfType<SeatImprovedBaseInternal>();
        if (seats.Length != 0)
        {
            foreach (var seat in seats)
            {
                if (seat.Animation == null && seat.AnimationFemale == null && seat.AnimationMale == null)
                {
                    error = "A seat named " + seat.name + " lacks an animation.";
                    return false;
                }
            }
        }

        // RegionIDSaved is written only by the Reserve button in OnInspectorGUI after a successful
        // allocation, so zero means no region has been reserved.
        if (settings.RegionIDSaved == 0){
            error="Please reserve a region URL prior to uploading";
            return false;
        }

        // Passes when either the good's ID or its ResumeID is positive, so resuming an existing
        // item works without a new ID.
        if (vg.ID <=0 && vg.ResumeID <= 0)
        {
            error = "Please reserve a new region URL prior to uploading or set the curator ID linked to the region URL";
            return false;            
        }

        // Only quests with at least one step need a reserved QuestID. Quests whose Steps is null
        // or empty are skipped.
        var quests = FindObjectsOfType(typeof(QuestDesignerBaseInternal));
        if (quests.Length != 0)
        {
            foreach (QuestDesignerBaseInternal quest in quests)
            {
                if (quest.QuestID == 0 && quest.Steps != null && quest.Steps.Length >= 1)
                {
                    error = "A quest " + quest.name +
                            " in your scene has no ID, please reserve a quest ID prior to uploading";
                    return false;
                }
            }
        }
        // Only the active scene's path is checked. It is kept in an array so that GetDependencies
        // can take it directly.
        var scenes = new[] { SceneManager.GetActiveScene().path };
        // Extensions are matched with Contains anywhere in the path, not just at the end. A folder
        // name that contains ".com", for example, also excludes the assets inside it.
        var badExtensions = new[] { ".cs", ".js", ".dll", ".boo", ".jslib", ".jar", ".exe", ".com", ".bat" };
        foreach (string scene in scenes)
        {
            // The test runs on the full asset path and is case-sensitive.
            // Assets/release/Level.unity fails, while Assets/Release/Level.unity passes.
            if (scene.Contains("release"))
            {
                error = "Please do not use the word 'release' in your scene filename.";
                return false;
            }
            // Only the .unity suffix is removed before looking for dots, so dots in folder names
            // also fail. For example, Assets/My.Level.unity becomes Assets/My.Level and is
            // rejected.
            var sceneWithoutExtension = scene.Replace(".unity","");
            if (sceneWithoutExtension.Contains("."))
            {
                error = "Please rename this scene without any '.' characters.";
                return false;
            }
        }

        // Holds the scene path plus every dependency whose path does not contain one of the listed
        // extensions.
        var deps = new List<string>(scenes);
        deps.AddRange(AssetDatabase.GetDependencies(scenes).Where(i => !badExtensions.Any(e => i.Contains(e))));
        var currentAsset = "";
        // The lambda stores each path it visits in currentAsset. Any stops at the first match, so
        // when the error is built, currentAsset names the offending texture.
        if (deps.Any(i =>
        {
            currentAsset = i;
            // Only the importer's textureFormat is inspected here, not the per-platform overrides.
            // Non-texture assets give null and pass.
            var dd = AssetImporter.GetAtPath(i) as TextureImporter;
            return dd != null &&
                   (dd.textureFormat == TextureImporterFormat.DXT1Crunched ||
                    dd.textureFormat == TextureImporterFormat.DXT1Crunched
                    || dd.textureFormat == TextureImporterFormat.DXT5Crunched
                    || dd.textureFormat == TextureImporterFormat.DXT1 ||
                    dd.textureFormat == TextureImporterFormat.DXT5);
        }))
        {
            error = currentAsset +  " is in DDS format. Please convert this texture to PNG/TGA/JPG/PSD as DDS uploads are not supported.";
            return false;
        }        
        return true;
    }
     

    /// <summary>
    /// Rebuilds the report data from the active objects in the loaded scenes. Roots are objects
    /// with no parent. The nav mesh is considered baked when its triangulation has any vertices.
    /// </summary>
    public void UpdateInfo()
    {
        var sceneFullObjects = FindObjectsOfType<GameObject>();
        var sceneColliders = FindObjectsOfType<MeshCollider>();
        TotalRoots = sceneFullObjects.Count(i => i.transform.parent == null);
        TotalObjects = sceneFullObjects.Length;
        TotalMeshColliders = sceneColliders.Length;

        // Check if we have a baked nav mesh
        HasNavMesh = NavMesh.CalculateTriangulation().vertices.Length != 0;
        
        HasReflectionProbe = FindObjectsOfType<ReflectionProbe>().Length != 0;
        
        // GetType gives each component's concrete type, so subclasses are listed separately.
        // Distinct collapses the many instances of one script into a single row.
        _scripts = FindObjectsOfType<MonoBehaviour>().Select(i => i.GetType()).Distinct().OrderBy(i => i.Name).ToList();
        
    }


    /// <summary>
    /// Draws every property nested inside child, but not child itself. GetEndProperty(true) marks
    /// the first property after child's subtree, so sibling fields are never drawn. Next(true)
    /// steps into children, so deeper levels are visited too. endChild is the same object as child,
    /// so the property passed in is moved forward. Callers pass a fresh FindProperty result each
    /// time.
    /// </summary>
    private void DrawChildProperties( SerializedProperty child)
    {
        var end = child.GetEndProperty(true);

        var endChild = child;
        while (endChild.Next(true) && endChild.propertyPath != end.propertyPath)
        {
            var unused = EditorGUILayout.PropertyField(endChild);
        }        
    }
    
    /// <summary>
    /// Draws the whole inspector each GUI pass. Update must run before the property fields and
    /// ApplyModifiedProperties after them. Fields read straight from settings show the component's
    /// state from before this pass's edits were applied.
    /// </summary>
    public override void OnInspectorGUI()
    {
        serializedObject.Update();
        SceneSaveSettingsBaseInternal settings = (SceneSaveSettingsBaseInternal)target;
        var features = EditorGUILayout.PropertyField(serializedObject.FindProperty("Features"),true);
        var mode = EditorGUILayout.PropertyField(serializedObject.FindProperty("Mode"));
        var memory = EditorGUILayout.PropertyField(serializedObject.FindProperty("SuggestedMemory"));
        var preview = EditorGUILayout.PropertyField(serializedObject.FindProperty("PreviewImage"));
        var loadingLogo = EditorGUILayout.PropertyField(serializedObject.FindProperty("LoadingLogoImage"));
        // Labelled with the portal's base address, so the field reads as the path that follows it.
        var url = EditorGUILayout.PropertyField(serializedObject.FindProperty("RegionURL"), new GUIContent("http://go.region-portal.example/"));

        // Opens the status row: glyph, status text and Reserve button. EndHorizontal below closes
        // it.
        var t = EditorGUILayout.BeginHorizontal();
        
        // The previous colour is restored straight after the glyph, so only the glyph is tinted.
        var col = GUI.contentColor;
        var reserved = settings.RegionIDSaved > 0;
        GUI.contentColor = reserved ? _colGreen : _colRed;
        GUILayout.Label(_targetSymbol, GUILayout.Width(20));
        GUI.contentColor = col;
        
        if (settings.RegionIDSaved > 0)
        {
         GUILayout.Label("Reserved a URL (" + settings.RegionURLSaved + ")", GUILayout.ExpandWidth(true));
        }
        else
        {
            GUILayout.Label("Not reserved", GUILayout.ExpandWidth(true));
        }
        
        // Reserve stays greyed out while RegionURL is empty. GUI.enabled is reset to true once the
        // row is done.
        GUI.enabled = !string.IsNullOrEmpty(settings.RegionURL);
        if (GUILayout.Button("Reserve", GUILayout.Width(65)))
        {
            try
            {
                // The reserve sequence: find the virtual good, create its item ID, save assets,
                // check the API key, then ask the region service to allocate the typed URL for
                // that item.
                var v = settings.GetComponent<space.ValviVik.VirtualGoodBaseInternal>();
                if (v == null)
                {
                    EditorUtility.DisplayDialog("An error ocurred", "Missing Virtual Good behaviour on this object.",
                        "OK");
                    return;
                }

                // CreateItem has to succeed first, because v.ID is sent to Allocate as the owning
                // item.
                if (!SpaceComms.SubmissionService.CreateItem(v))
                {
                    Debug.LogError("Unable to create item ID due to errors, aborting.");
                    // Both paths return, so the dialog's result makes no difference.
                    if (!EditorUtility.DisplayDialog("An error ocurred",
                     "Unable to allocate item ID, check the Console Window for more information.", "OK"))
                    {
                        return;
                    }
                    return;
                }

                // Ensure it's all saved to the project
                AssetDatabase.SaveAssets();

                // The finally block clears this progress bar on every exit, including the early
                // returns and exceptions.
                EditorUtility.DisplayProgressBar("Contacting...", "Allocating region, this may take a moment...", 0.25f);

                string apiKey = CreatorSettings.Stored.CuratorAPIKey;
                if (string.IsNullOrEmpty(apiKey))
                {
                    EditorUtility.DisplayDialog("An error ocurred", "No API key in the Upload Settings.", "OK");
                    return;
                }
                int allocatedId = 0;
                string[] errors = null;
                // Allocate reports back three ways: its bool result, allocatedId and errors, the
                // last two passed by ref.
                var success = RegionServiceManager.Allocate(apiKey, CreatorSettings.Stored.LiveLoginEmail, v.ID, settings.RegionURL, ref allocatedId, ref errors);
                // Server messages take priority. If any message is non-empty, the list is shown
                // and nothing is saved, even if success is true. The else branch also stores a
                // result when success is false but an ID came back, so success false with
                // allocatedId 42 saves 42.
                if (errors.Length > 0 && errors.Any(i => !string.IsNullOrEmpty(i)))
                {
                    EditorUtility.DisplayDialog("An error ocurred", "Errors from server:\n - " + String.Join("\n - ", errors),
                     "OK");
                }
                else if (!success && allocatedId == 0)
                {
                    EditorUtility.DisplayDialog("An error ocurred", "An unknown error ocurred, and a region ID was not allocated.",
                        "OK");
                }
                else
                {
                    settings.RegionIDSaved = allocatedId;
                    settings.RegionURLSaved = settings.RegionURL;
                }
            }
            catch (WebException exc)
            {
                // Logs the HTTP response body when there is one, or else notes that there is none
                // and logs any inner exception. It then rethrows, so the error still leaves
                // OnInspectorGUI after finally clears the progress bar.
                if (exc.Response != null)
                {
                    string resp = (new StreamReader(exc.Response.GetResponseStream())).ReadToEnd();
                Debug.Log(resp);                    
                }
                else
                {
                    // no http status code available
                    Debug.Log("Response was null");
                    if (exc.InnerException != null)
                    {
                        Debug.Log("Inner exception exists; " + exc.InnerException);
                    }
                }
                throw;
            }
            finally
            {
                EditorUtility.ClearProgressBar();
            }
        }
        GUI.enabled = true;

        EditorGUILayout.EndHorizontal();

        // Browser buttons appear only once a URL has been saved by a successful reservation.
        if (!string.IsNullOrEmpty(settings.RegionURLSaved))
        {
            EditorGUILayout.Space();
            var rect = EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Open in browser");
            // The ID is the fallback, but inside this block RegionURLSaved is non-empty, so region
            // always ends up as the saved URL.
            string region = settings.RegionIDSaved.ToString();
            if (!string.IsNullOrEmpty(settings.RegionURLSaved))
            {
                region = settings.RegionURLSaved;
            }
            // Preview and Live each open the system browser on their page with the saved region
            // path appended.
            if (GUILayout.Button("Preview", GUILayout.Width(60)))
            {
                Application.OpenURL("http://preview.region-portal.example/world/enter/" + region);
            }
            if (GUILayout.Button("Live", GUILayout.Width(60)))
            {
                Application.OpenURL("http://go.region-portal.example/" + region);
            }
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.Space();                
        }
        
        if(settings.RegionIDSaved>0){
            GUILayout.Label("Info", EditorStyles.boldLabel);
            GUILayout.Label("Region ID: "+settings.RegionIDSaved);
        }
                
        GUILayout.Label("Platform Settings",EditorStyles.boldLabel);
        // Toolbar returns the clicked tab index, which is stored so the choice persists across GUI
        // passes.
        SelectedPlatform=GUILayout.Toolbar(SelectedPlatform,new string[]{"Standalone","Mobile","WebGL","Console"});
        // Each case draws the platform's enable toggle, then its compression group, greyed out
        // unless the component's flag is set. Because the flag is read from the component, ticking
        // the toggle ungreys the group only on the next pass.
        switch (SelectedPlatform)
        {
            case 0:
                var xplat = EditorGUILayout.PropertyField(serializedObject.FindProperty("PlatformStandalone"),new GUIContent("Enable Standalone Export"));
                GUI.enabled = settings.PlatformStandalone;
                DrawChildProperties(serializedObject.FindProperty("CompressionStandalone"));
                GUI.enabled = true;
                break;
            case 1:
                var mplat = EditorGUILayout.PropertyField(serializedObject.FindProperty("PlatformMobile"),new GUIContent("Enable Mobile Export"));
                GUI.enabled = settings.PlatformMobile;
                DrawChildProperties(serializedObject.FindProperty("CompressionMobile"));
                GUI.enabled = true;
                break;
            case 2:
                var wplat = EditorGUILayout.PropertyField(serializedObject.FindProperty("PlatformWebGL"),new GUIContent("Enable WebGL Export"));
                GUI.enabled = settings.PlatformWebGL;
                DrawChildProperties(serializedObject.FindProperty("CompressionWebGL"));
                GUI.enabled = true;
                break;
            case 3:
                var cplat = EditorGUILayout.PropertyField(serializedObject.FindProperty("PlatformConsole"),new GUIContent("Enable Console Export"));
                GUI.enabled = settings.PlatformConsole;
                DrawChildProperties(serializedObject.FindProperty("CompressionConsole"));
                GUI.enabled = true;
                break;                
        }

        // Writes this pass's field edits back to the component, with undo support. It returns
        // whether anything changed.
        var unchanged = serializedObject.ApplyModifiedProperties();

        EditorGUILayout.Separator();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Report", EditorStyles.boldLabel, GUILayout.ExpandWidth(true));
        // UpdateInfo runs when Update is clicked and also on any pass where TotalObjects is zero.
        // A fresh inspector fills its report on first draw, and an empty scene re-gathers on every
        // pass.
        if (GUILayout.Button("Update", GUILayout.Width(60)) || TotalObjects==0)
        {
            UpdateInfo();
        }                    
        GUILayout.EndHorizontal();

        SelectedReport=GUILayout.Toolbar(SelectedReport,new string[]{"Info","Script List"});
        if(SelectedReport==0){            
            GUILayout.Label("Total Objects: " + TotalObjects);
            // These recommendations are shown only when exporting as something other than
            // MultiBundle.
            if (settings.Mode != ExportType.MultiBundle)
            {
                if (!HasNavMesh)
                {
                    EditorGUILayout.HelpBox("We recommend baking a Navigation Mesh (Window -> NavMesh) to allow complex paths to operate, and a better experience for VR users.",MessageType.Warning);
                    // BuildNavMesh bakes synchronously while the progress bar shows. HasNavMesh
                    // changes only after the next UpdateInfo, so the warning stays up until Update
                    // is pressed.
                    if (GUILayout.Button("Bake NavMesh Now"))
                    {
                        try
                        {
                            EditorUtility.DisplayProgressBar("Building NavMesh","Building a navmesh",0.5f);
                            UnityEditor.AI.NavMeshBuilder.BuildNavMesh();
                        }
                        finally
                        {
                            EditorUtility.ClearProgressBar();
                        }
                    }
                }

                if (!HasReflectionProbe)
                {
                    EditorGUILayout.HelpBox("Metallic and shiny objects will look better if you add baked reflection probes to your region",MessageType.Info);
                }

                // Occlusion culling is suggested only above 1000 objects and only when no
                // occlusion data has been baked, which shows as umbraDataSize 0.
                if (TotalObjects>1000)
                {
                    if (StaticOcclusionCulling.umbraDataSize == 0)
                    {
                        EditorGUILayout.HelpBox("You have a lot of objects, consider baking Occlusion Culling (Window -> Occlusion Culling) for this region",MessageType.Info);
                    }
                    
                }
                
                
                
                if (RenderSettings.ambientMode == AmbientMode.Skybox)
                {
                    EditorGUILayout.HelpBox("Using the 'Skybox' ambient mode on Window -> Lighting is unreliable at runtime and may lead to large lighting discrepencies between the editor and player. We suggest using 'Gradient'.",MessageType.Info);
                }
            }
            
            GUILayout.Label("Total Objects: " + TotalObjects);
            // In MultiBundle mode, more than 1000 objects or more than 16 root objects each add a
            // warning.
            if (TotalObjects >1000 && settings.Mode == ExportType.MultiBundle)
            {
                EditorGUILayout.HelpBox("There are more than 1,000 objects in the scene, you may want to switch to using Single/Additive scenes, and include Occlusion Culling data",MessageType.Warning);
            }
            GUILayout.Label("Total Root Objects: " + TotalRoots);
            if (TotalRoots > 16 && settings.Mode == ExportType.MultiBundle)
            {
                EditorGUILayout.HelpBox("There are more than 16 root objects in the scene and you are exporting as bundles, this may result in excessive loading times and possible instability",MessageType.Warning);
            }

            GUILayout.Label("Mesh Colliders: " + TotalMeshColliders);
            // Mesh collider tiers: above 1000 gives an error box, 101 to 1000 a warning, 11 to 100
            // an info box, and 10 or fewer nothing. For example, 150 colliders show the warning.
            if (TotalMeshColliders >1000)
            {
                EditorGUILayout.HelpBox("You have a lot of Mesh Colliders in the scene, these can often be a source of lag during loading of the scene",MessageType.Error);
            }
            else if (TotalMeshColliders>100)
            {
                EditorGUILayout.HelpBox("You have a number of Mesh Colliders in the scene, these can often be a source of lag during loading of the scene",MessageType.Warning);                
            }
            else if (TotalMeshColliders>10)
            {
                EditorGUILayout.HelpBox("You have a Mesh Colliders in the scene, these can often be a source of lag during loading of the scene",MessageType.Info);                
            }            
            
        }
        if (SelectedReport == 1)
        {
            var rect = EditorGUILayout.BeginVertical(EditorStyles.helpBox);
            EditorGUILayout.LabelField("✖ denotes an unsupported script\nScripts need to be authored with the script SDK.");
            EditorGUILayout.LabelField("Note: this list is manually updated and may falsely mark some internal scripts as unsupported.");
            EditorGUILayout.EndVertical();
            
            foreach (var script in _scripts)
            {
                // A script counts as supported if its full type name contains UnityEngine, or if
                // SpaceScriptAttribute is declared directly on it. Because inherit is false, a
                // subclass of an attributed script is marked unsupported.
                bool supported = false;
                if (script.FullName.Contains("UnityEngine"))
                {
                    supported = true;
                }
                else if (script.IsDefined(typeof(SpaceScriptAttribute), false))
                {
                    supported = true;
                }

                var r = EditorGUILayout.BeginHorizontal();
                var prevCol = GUI.contentColor;
                
                if (supported)
                {
                    GUI.contentColor = _colGreen;
                    GUILayout.Label("✔", GUILayout.Width(15));                        
                }
                else
                {
                    GUI.contentColor = _colRed;
                    GUILayout.Label("✖", GUILayout.Width(15));
                }
                GUI.contentColor = prevCol;
                GUILayout.Label(script.Name, GUILayout.ExpandWidth(true));
                if (GUILayout.Button("Select", GUILayout.Width(60)))
                {
                    
                    // Selects the GameObject of every active instance of that script type in the
                    // loaded scenes.
                    Selection.objects = FindObjectsOfType(script).Select(i => i as MonoBehaviour).Select(i => i.gameObject).ToArray();
                }
                EditorGUILayout.EndHorizontal();                    
            }
        }
        
        EditorGUILayout.Separator();

        GUILayout.Label("Tools", EditorStyles.boldLabel);
        if (GUILayout.Button("Apply Compression Settings"))
        {
            ApplyCompressionSettings();
        }
        if (GUILayout.Button("Sort into Layers"))
        {
            AssignDetailLayers();
        }
        if (GUILayout.Button("Filesize Inspector (Output)")) 
        {
            // Runs the Resource Usage tool through its menu path.
            var newVar = EditorApplication.ExecuteMenuItem("Space/Region Tools/Resource Usage");
        }        
        if (GUILayout.Button("Filesize Inspector (Upload)"))
        {
            // Gathers every loaded scene, not just the active one, so the report covers additive
            // scenes too.
            var activeScene = new Scene[SceneManager.sceneCount];
            for (int sceneIdx = 0; sceneIdx < activeScene.Length;sceneIdx++)
            {
                activeScene[sceneIdx] = SceneManager.GetSceneAt(sceneIdx);
            }
            GetUploadReport(settings, activeScene);
        }        

        
        
        GUILayout.Label("Submission", EditorStyles.boldLabel);
        // Submission asks for confirmation, then validates, then uploads. A validation failure
        // shows the message and stops, whichever dialog button is pressed.
        if (GUILayout.Button("Automatic Submission\n(Uploads and submits the item to Curator)",
            GUILayout.Height(60)))
        {
            // Ask if it's okay to upload, as uploading means you cannot change the item
            if (EditorUtility.DisplayDialog("Ready to upload?",
                "Are you ready to submit this region for processing and review?", "Upload Region",
                "Not yet"))
            {
                string error;
                if (!ValidateScene(settings, out error))
                {
                    if (!EditorUtility.DisplayDialog("Invalid Scene", error, "OK"))
                    {
                        return;
                    }
                    return;
                }
                Debug.Log("Uploading scene...");
                
                var activeScene = new Scene[SceneManager.sceneCount];
                for (int sceneIdx = 0; sceneIdx < activeScene.Length;sceneIdx++)
                {
                    activeScene[sceneIdx] = SceneManager.GetSceneAt(sceneIdx);
                }

                // Every loaded scene is passed on, so UploadItem packages all of them together.
                UploadItem(settings, activeScene);
            }
        }
    }

    #endregion
    
    #region Tools & stuff

    /// <summary>
    /// Replaces each scene hierarchy that contains a model prefab instance with a new prefab asset.
    /// The first loop collects distinct root objects and skips objects whose root is already
    /// listed. The second loop saves each root beside the active scene, destroys the scene copy and
    /// instantiates the new prefab in its place.
    /// </summary>
    private static void ConvertToPrefab()
    {
        var all = FindObjectsOfType<GameObject>();
        var objectsWithPrefabParents = new List<GameObject>();
        foreach (var go in all)
        {
            if (objectsWithPrefabParents.Contains(go.transform.root.gameObject)) continue;

            if (PrefabUtility.GetPrefabType(go) == PrefabType.ModelPrefabInstance)
            {
                objectsWithPrefabParents.Add(go.transform.root.gameObject);
            }
        }
        foreach (var opre in objectsWithPrefabParents)
        {
            var scene = UnityEditor.SceneManagement.EditorSceneManager.GetActiveScene();
            var scenePath = scene.path;
            var sceneDirectory = Path.GetDirectoryName(scenePath);
            // GenerateUniqueAssetPath adds a number when the path is taken, so two roots both
            // named Tree produce two separate prefab files.
            var desiredPath = Path.Combine(sceneDirectory, opre.name + ".prefab");
            var uniquePath = AssetDatabase.GenerateUniqueAssetPath(desiredPath);

            var replacedPrefab = PrefabUtility.CreatePrefab(uniquePath, opre, ReplacePrefabOptions.ConnectToPrefab);
            DestroyImmediate(opre);
            PrefabUtility.InstantiatePrefab(replacedPrefab);
        }
    }
    
    /// <summary>
    /// Puts every MeshRenderer's GameObject on a layer chosen by the length of its world bounds
    /// diagonal: under 4 NotImportant, under 20 Default, under 50 ImportantInScene, otherwise
    /// VeryImportantInScene. For example, bounds of 2×2×2 give about 3.46 (NotImportant), and
    /// 10×10×10 give about 17.3 (Default).
    /// </summary>
    [MenuItem("Space/Region Tools/Optimise/Assign Detail Layers")]
    public static void AssignDetailLayers()
    {
        var notImportant = LayerMask.NameToLayer("NotImportant");
        var defaultLayer = LayerMask.NameToLayer("Default");
        var importantInScene = LayerMask.NameToLayer("ImportantInScene");
        var veryImportantInScene = LayerMask.NameToLayer("VeryImportantInScene");
            
        var allObjects = FindObjectsOfType<MeshRenderer>();
        foreach (var renderer in allObjects)
        {
            var bounds = renderer.bounds;
            var size = bounds.size.magnitude;
            if (size < 4) //4
            {
                renderer.gameObject.layer = notImportant;
            }
            else if (size < 20) //20
            {
                renderer.gameObject.layer = defaultLayer;
            }
            else if (size < 50) //50
            {
                renderer.gameObject.layer = importantInScene;
            }
            else
            {
                renderer.gameObject.layer = veryImportantInScene;
            }
        }
    }
    /// <summary>
    /// Returns the parentless active objects in the loaded scenes, leaving out those tagged
    /// BypassExport or Player.
    /// </summary>
    internal static List<GameObject> GetRootSceneObjects()
    {
        var sceneFullObjects = FindObjectsOfType(typeof (GameObject)) as GameObject[];
        var allTopLevelGameObjects = new List<GameObject>();

        // The as cast yields null only if the returned array is not a GameObject array. The assert
        // surfaces that before the loop would dereference it.
        Debug.Assert(sceneFullObjects != null, "sceneFullObjects != null");
        foreach (var go in sceneFullObjects)
        {
            if (go.transform.parent == null)
                if (go.tag != "BypassExport")
                    if (go.tag != "Player")
                        allTopLevelGameObjects.Add(go);
        }
        return allTopLevelGameObjects;
    }
    /// <summary>
    /// Works in three passes. It collects the unique asset paths used by the root objects, updates
    /// the import settings of textures and audio among them for each build target, then reimports
    /// only the changed assets in one batch. Nothing is written before the confirmation dialog for
    /// large scenes.
    /// </summary>
    private void ApplyCompressionSettings()
    {
        var target = (SceneSaveSettingsBaseInternal) this.target;
        var uploadables = GetRootSceneObjects();
        var compressAssets = new Dictionary<string, float>();
        var progress = 0;
        foreach(var u in uploadables)
        {
            // Do not render player character object
            if (u.tag == "Player") 
            {
                continue;
            }
            progress++;
            // Progress counts root objects, so the bar reaches 1 after the last root has been
            // listed.
            EditorUtility.DisplayProgressBar("Listing scene objects...", "Determining list of objects to optimise.", (float)progress / (float)uploadables.Count);
            // CollectDependencies gathers everything referenced by the root and its hierarchy.
            // Scene objects have no asset path and are dropped by the empty-path check.
            var dependencies = EditorUtility.CollectDependencies(new [] { u.gameObject});
            foreach (var asset in dependencies)
            {
                var path = AssetDatabase.GetAssetPath(asset);
                if (!string.IsNullOrEmpty(path))
                {
                    // Each path accumulates 1 plus the root's renderer diagonal for every root
                    // that uses it. A path shared by roots with diagonals 3 and 5 ends at
                    // (1+3)+(1+5)=10.
                    float weight = 1 + (u.GetComponent<Renderer>() != null ? u.GetComponent<Renderer>().bounds.size.magnitude : 0);
                    if (compressAssets.ContainsKey(path))
                    {
                        compressAssets[path] += weight;                            
                    }
                    else
                    {
                        compressAssets.Add(path, weight);
                    }
                }
            }
        }
        // More than 750 unique paths triggers a confirmation. Declining clears the bar and returns
        // before any importer is touched.
        if (compressAssets.Count > 750)
        {
            if (!EditorUtility.DisplayDialog("This may take a while", "This may require reimporting up to "+compressAssets.Count.ToString("N0") +" files, this could take a while the first time you do this in this scene. It is still recommended to do prior to uploading, however the process may make your computer slow while it is running.\n\nDo you want to continue?","Proceed","Not now"))
            {
                EditorUtility.ClearProgressBar();
                return;
            }
        }
        progress = 0;
        List<string> assetsToRewrite = new List<string>();
        foreach (var asset in compressAssets)
        {
            progress++;
            EditorUtility.DisplayProgressBar("Applying new settings...", "("+progress+") "+asset.Key, (float)progress / (float)compressAssets.Count);
            var assetPath = asset.Key;
            
            // Skip anything from the Space SDK demo content, we'll assume that it has been manually optimised.
            if (assetPath.Contains("Runtime Project")) continue;
            if (assetPath.Contains("valvivik.space")) continue;
            
            // Each path gets one importer. Paths that are neither textures nor audio fall through
            // without changes.
            var importer = AssetImporter.GetAtPath(assetPath);
            if (importer is TextureImporter)
            {
                var textureImporter = importer as TextureImporter;
                // GUI and Sprite textures are left alone. ApplyTextureSettings applies a further
                // filter of its own.
                if (textureImporter.textureType == TextureImporterType.GUI)
                {
                    continue;
                }
                if (textureImporter.textureType == TextureImporterType.Sprite)
                {
                    continue;
                }
                // The single | does not short-circuit, so every target is updated even after an
                // earlier one reports a change. With || only the first changed target would be
                // written. Standalone settings also drive WSAPlayer, mobile settings drive four
                // targets, and console settings drive three.
                if (ApplyTextureSettings(target.CompressionStandalone, textureImporter, "Standalone") |
                    ApplyTextureSettings(target.CompressionStandalone, textureImporter, "WSAPlayer") |
                    ApplyTextureSettings(target.CompressionMobile, textureImporter, "Android") |
                    ApplyTextureSettings(target.CompressionMobile, textureImporter, "iPhone") |
                    ApplyTextureSettings(target.CompressionMobile, textureImporter, "WP8") |
                    ApplyTextureSettings(target.CompressionMobile, textureImporter, "PSP2") |
                    ApplyTextureSettings(target.CompressionConsole, textureImporter, "XboxOne") |
                    ApplyTextureSettings(target.CompressionConsole, textureImporter, "PS4") |
                    ApplyTextureSettings(target.CompressionConsole, textureImporter, "WiiU") |
                    ApplyTextureSettings(target.CompressionWebGL, textureImporter, "WebGL"))
                {
                    assetsToRewrite.Add(assetPath);
                }
            }
            else
            {
                var audioImporter = importer as AudioImporter;
                if (audioImporter != null)
                {
                    {
                        // Uses the same non-short-circuit | and the same mapping of compression
                        // groups to build targets as the texture branch.
                        if (ApplyAudioSettings(target.CompressionStandalone, audioImporter, "Standalone") |
                            ApplyAudioSettings(target.CompressionStandalone, audioImporter, "WSAPlayer") |
                            ApplyAudioSettings(target.CompressionMobile, audioImporter, "Android") |
                            ApplyAudioSettings(target.CompressionMobile, audioImporter, "iPhone") |
                            ApplyAudioSettings(target.CompressionMobile, audioImporter, "WP8") |
                            ApplyAudioSettings(target.CompressionMobile, audioImporter, "PSP2") |
                            ApplyAudioSettings(target.CompressionConsole, audioImporter, "XboxOne") |
                            ApplyAudioSettings(target.CompressionConsole, audioImporter, "PS4") |
                            ApplyAudioSettings(target.CompressionConsole, audioImporter, "WiiU") |
                            ApplyAudioSettings(target.CompressionWebGL, audioImporter, "WebGL"))
                        {
                            assetsToRewrite.Add(assetPath);
                        }
                    }
                }
            }

        }
        try
        {
            // StartAssetEditing batches the ImportAsset calls until StopAssetEditing. Keeping Stop
            // in finally means the asset database is never left paused if an import throws.
            AssetDatabase.StartAssetEditing();
            for (var i = 0; i < assetsToRewrite.Count; i++)
            {
                // The label shows the zero-based index, so it starts at (0) and the bar tops out
                // just below full.
                EditorUtility.DisplayProgressBar("Reimporting changed assets...", "("+i+") "+assetsToRewrite[i], (float)i/(float)assetsToRewrite.Count);
                AssetDatabase.ImportAsset(assetsToRewrite[i]);
            }
        }
        finally
        {
            AssetDatabase.StopAssetEditing();
            AssetDatabase.Refresh();
            EditorUtility.ClearProgressBar();
        }
    }
    /// <summary>
    /// Updates one build target's audio override. It forces compressed-in-memory loading and sets
    /// mono when asked; because forceToMono is a single importer-wide flag, only the first target
    /// flips it and a false setting never clears it. It then picks the codec and maps AudioBitrate
    /// to quality. It returns true when anything changed, and writes the override only in that
    /// case.
    /// </summary>
    private bool ApplyAudioSettings(SceneCompressionSettings compressionSettings, AudioImporter audioImporter, string buildTarget)
    {
        var newSettings = audioImporter.GetOverrideSampleSettings(buildTarget);
        bool changed = false;

        if (newSettings.loadType != AudioClipLoadType.CompressedInMemory)
        {
            changed = true;
            newSettings.loadType = AudioClipLoadType.CompressedInMemory;
        }

        if (compressionSettings.ForceAudioToMono)
        {
            if (!audioImporter.forceToMono)
            {
                audioImporter.forceToMono = true;
                changed = true;
            }
        }

        if (compressionSettings.CompressAudio)
        {
            var desiredCompressionFormat = AudioCompressionFormat.Vorbis;
            // Vorbis is the default codec, iPhone gets MP3 and WebGL gets AAC. The format is
            // touched only when CompressAudio is set.
            if (buildTarget == "iPhone")
            {
                desiredCompressionFormat = AudioCompressionFormat.MP3;
            }
            if (buildTarget == "WebGL")
            {
                desiredCompressionFormat = AudioCompressionFormat.AAC;
            }
            if (newSettings.compressionFormat != desiredCompressionFormat)
            {
                newSettings.compressionFormat = desiredCompressionFormat;
                changed = true;
            }            
        }
        // AudioBitrate is treated as a percentage and clamped to 0..1. For example, 70 gives 0.7
        // and 150 gives 1. Approximately avoids rewriting on float rounding noise.
        var quality = Mathf.Clamp01((float)compressionSettings.AudioBitrate / 100f);
        if (!Mathf.Approximately(quality, newSettings.quality))
        {
            changed = true;
            newSettings.quality = quality;
        }
        if (changed)
        {
            var n = audioImporter.SetOverrideSampleSettings(buildTarget, newSettings);
        }
        return changed;
    }
    
    /// <summary>
    /// Signature for the non-public TextureImporter method GetWidthAndHeight, bound as an
    /// open-instance delegate so the importer is passed as the first argument.
    /// </summary>
    private delegate void TextureSizeGetter(TextureImporter importer, ref int width, ref int height);
    

    /// <summary>
    /// Rates a texture from 0 to 1 by how large the objects using it are, giving 0.5 when no
    /// renderer's material has it as main texture. The largest bounds axis over all users is
    /// doubled when many objects share it and halved when few do; both apply if the min and max
    /// counts overlap. For example, with size range 1..10, a largest axis of 4 and a single user at
    /// QuantityMin 1, the size halves to 2, giving a rating of about 0.11.
    /// </summary>
    private float RateMagicSize(SceneCompressionSettings compressionSettings, Texture texture)
    {
        // Try and figure out something useful we can return as a reasonable request
        // of an '(m)alternate' texture size.
            var renderers = FindObjectsOfType<Renderer>().Where(i => i.material.mainTexture == texture);
            if (!renderers.Any())
            {
                return 0.5f;
            }
            var ren = renderers as Renderer[] ?? renderers.ToArray();
            int count = ren.Length;
            float maxSize = 0f;
            foreach (var m in ren)
            {
                var aabb = new[]
                {
                    m.bounds.size.x,
                    m.bounds.size.y,
                    m.bounds.size.z
                };
                var size = Mathf.Max(aabb);
                maxSize = Mathf.Max(size, maxSize);
            }
            if (count >= compressionSettings.MagicObjectQuantityMax)
            {
                // If the texture is being used for many
                // peices of geometry, then allow extra resolution
                // to be permitted.
                maxSize *= 2;
            }
            if (count <= compressionSettings.MagicObjectQuantityMin)
            {
                // If the texture is being used for few
                // peices of geometry, limit the resolution allowed.
                maxSize /= 2;
            }
            // Clamping is required, as the InverseLerp may return outside of 0..1
            var rating = Mathf.Clamp01(
                Mathf.InverseLerp(
                    compressionSettings.MagicObjectSizeMin, 
                    compressionSettings.MagicObjectSizeMax, 
                    maxSize
                )
            );
        
        // Return the rating, and we will choose an appropriate user requested,
        // and platform recommended size elsewhere.
        
        
        return rating;
    }
    

    /// If the engine is saved with the wrong max texture size,
    /// then reimporting all textures will have the wrong results
    /// when tiny textures are reduced in size.
    /// To mitigate this, we are introducing the origional texture size
    /// measure.
    public static Size GetOriginalTextureSize(Texture2D texture)
    {
        // Resolves the asset's importer and defers to the importer overload. It throws for a null
        // texture, a texture with no asset path, or a path whose importer is not a
        // TextureImporter.
        if (texture == null)
        {
            throw new NullReferenceException();
        }

        string path = AssetDatabase.GetAssetPath(texture);
        if (string.IsNullOrEmpty(path))
        {
            throw new Exception("Texture2D is not an asset texture.");
        }

        TextureImporter importer = AssetImporter.GetAtPath(path) as TextureImporter;
        if (importer == null)
        {
            throw new Exception("Failed to get Texture importer for " + path);
        }
        return GetOriginalTextureSize(importer);
    }
    /// <summary>
    /// Pixel dimensions returned by GetOriginalTextureSize. default(Size) gives 0×0 until filled.
    /// </summary>
    public struct Size
    {
        public int width;
        public int height;
    }

    /// If the engine is saved with the wrong max texture size,
    /// then reimporting all textures will have the wrong results
    /// when tiny textures are reduced in size.
    /// To mitigate this, we are introducing the origional texture size
    /// measure.
    static TextureSizeGetter s_GetWidthAndHeight;

    /// If the engine is saved with the wrong max texture size,
    /// then reimporting all textures will have the wrong results
    /// when tiny textures are reduced in size.
    /// To mitigate this, we are introducing the origional texture size
    /// measure.
    public static Size GetOriginalTextureSize(TextureImporter importer)
    {
        // The reflection lookup and delegate binding happen once, on first use, and the delegate
        // is then cached in the static field for all later calls. Passing null as the target makes
        // CreateDelegate build an open-instance delegate over the non-public method.
        if (s_GetWidthAndHeight == null)
        {
            var getWidthAndHeightMethod =
                typeof(TextureImporter).GetMethod("GetWidthAndHeight",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            s_GetWidthAndHeight =
                Delegate.CreateDelegate(typeof(TextureSizeGetter), null, getWidthAndHeightMethod) as
                    TextureSizeGetter;
        }

        Size size = default(Size);
        // Width and height are written through ref straight into the struct's fields.
        s_GetWidthAndHeight(importer, ref size.width, ref size.height);
        return size;
    }

    /// <summary>
    /// Logs every texture used by the active scene that would be DXT-compressed on iPhone. If the
    /// iPhone override is set, its format decides. Otherwise the default platform settings decide,
    /// and that case gets its own message. The asset is passed as log context so clicking the entry
    /// pings it.
    /// </summary>
    [MenuItem("Space/Tools/Content/iOS/Find problematic textures in scene")]
    public static void TryFindProblematicTextures()
    {
        var scene = EditorSceneManager.GetActiveScene();
        // The true flag makes the search recursive, so textures reached through materials and
        // prefabs are included.
        var deps = AssetDatabase.GetDependencies(scene.path, true);
        foreach(var d in deps)
        {
            var importer = AssetImporter.GetAtPath(d);
            var ti = importer as TextureImporter;
            if (ti != null)
            {
                var s = ti.GetPlatformTextureSettings("iPhone");
                if (s.overridden)
                {
                    if (s.format != TextureImporterFormat.DXT1Crunched && s.format != TextureImporterFormat.DXT1 && s.format != TextureImporterFormat.DXT5 && s.format != TextureImporterFormat.DXT5Crunched)
                    {
                        continue;
                    }
                    Debug.LogError("Found DXT compressed iOS texture (" + ti.assetPath + ")", AssetDatabase.LoadMainAssetAtPath(ti.assetPath));
                }
                else
                {
                    s = ti.GetDefaultPlatformTextureSettings();
                    if (s.format != TextureImporterFormat.DXT1Crunched && s.format != TextureImporterFormat.DXT1 && s.format != TextureImporterFormat.DXT5 && s.format != TextureImporterFormat.DXT5Crunched)
                    {
                        continue;
                    }
                    Debug.LogError("DXT compression is specified on texture because it is forced on all platforms. (" + ti.assetPath + ")", AssetDatabase.LoadMainAssetAtPath(ti.assetPath));
                }
            }

        }
    }

    [MenuItem("Space/Tools/Content/iOS/Find problematic textures in selected objects")]
    public static void TryFindProblematicTexturesObjects()
    {
        // Same DXT check as TryFindProblematicTextures, but over the dependencies of the current
        // selection. It counts how many texture importers were examined and logs that total.
        var searched = 0;
        List<string> uniquePaths = new List<string>();
        var deps = EditorUtility.CollectDependencies(Selection.objects);
        foreach (var d in deps)
        {
            var path = AssetDatabase.GetAssetPath(d);
            if (!string.IsNullOrEmpty(path))
            {
                // Removes duplicate paths, since several selected objects can share an asset, so
                // each texture is checked and counted once.
                if (!uniquePaths.Contains(path))
                {
                    uniquePaths.Add(path);
                }
            }
        }
        foreach (var d in uniquePaths)
        {
            var importer = AssetImporter.GetAtPath(d);
            var ti = importer as TextureImporter;
            if (ti != null)
            {
                searched++;
                var s = ti.GetPlatformTextureSettings("iPhone");
                if (s.overridden)
                {
                    if (s.format != TextureImporterFormat.DXT1Crunched && s.format != TextureImporterFormat.DXT1 && s.format != TextureImporterFormat.DXT5 && s.format != TextureImporterFormat.DXT5Crunched)
                    {
                        continue;
                    }
                    Debug.LogError("Found DXT compressed iOS texture (" + ti.assetPath + ")", AssetDatabase.LoadMainAssetAtPath(ti.assetPath));
                }
                else
                {
                    s = ti.GetDefaultPlatformTextureSettings();
                    if (s.format != TextureImporterFormat.DXT1Crunched && s.format != TextureImporterFormat.DXT1 && s.format != TextureImporterFormat.DXT5 && s.format != TextureImporterFormat.DXT5Crunched)
                    {
                        continue;
                    }
                    Debug.LogError("DXT compression is specified on texture because it is forced on all platforms. (" + ti.assetPath + ")", AssetDatabase.LoadMainAssetAtPath(ti.assetPath));
                }
            }

        }
        Debug.Log("Searched " + searched + " assets for incorrect textures.");
    }

    /// <summary>
    /// Updates one build target's texture settings for Default and NormalMap textures only. It
    /// forces Automatic format, a computed max size, crunch on or off, crunch quality and a
    /// compression tier, writing the settings only when one of them differs. A true result tells
    /// ApplyCompressionSettings to reimport the asset.
    /// </summary>
    private bool ApplyTextureSettings(SceneCompressionSettings platformSettings, TextureImporter texImp, string buildTarget)
    {
        // We only touch default and normal map textures
        if (texImp.textureType != TextureImporterType.Default && texImp.textureType != TextureImporterType.NormalMap)
            return false;
        
        var settings = texImp.GetPlatformTextureSettings(buildTarget);

        var normalTexture = texImp.textureType == TextureImporterType.NormalMap;
        
        // Apply standard depending on settings     
        var allowCrunch = platformSettings.AllowCrunch;
        var shouldCompress = platformSettings.CompressTextures;
        var compressionLevel = platformSettings.CompressionLevel;

        var clampTo = platformSettings.MaxTextureResolution;
        
        // Get what Unity thinks is the resolution (new comment: this gets the original size prior to import)
        var size = GetOriginalTextureSize(texImp);
        // We'll take the larger of the two
        // So 2048x1 and 64x64 will both deal with images up to 2048x2048x4 / x3 
        // (height = largest of the two, width is still valid, by virtue of how Unity resizes)
        var originalResolution = Mathf.Max(size.width, size.height);

        // Rounds up so that a non-power-of-two source counts as the next power: 1000 becomes 1024,
        // and 20 becomes 32, which the clamp below then raises to 64.
        if (!Mathf.IsPowerOfTwo(originalResolution))
        {
            originalResolution = Mathf.NextPowerOfTwo(originalResolution);
        }

        // Don't let textures go below, or above this level
        originalResolution = Mathf.Clamp(originalResolution, 64, 8192);

        // Because + binds tighter than >>, the shift is by the sum of both reduction levels. For
        // example, 1024 with TextureReductionLevels 1 gives 512 for a normal texture. A normal map
        // with NormalReductionLevels 1 shifts by 2 and gets 256. The result is kept between 32 and
        // MaxTextureResolution.
        var rez = Mathf.Clamp(Mathf.ClosestPowerOfTwo(originalResolution >> 
                                                      platformSettings.TextureReductionLevels + 
                                                      (normalTexture ? platformSettings.NormalReductionLevels : 0)), 32, clampTo);

        // For Default textures, magic sizing replaces the reduced size entirely. It lerps from
        // MagicMinimumTextureResolution to MaxTextureResolution by RateMagicSize and snaps to the
        // closest power of two. For example, 256 to 2048 at rating 0.5 gives 1152, which snaps to
        // 1024. Normal maps keep the shifted size.
        if (platformSettings.UseMagicTextureSizing)
        {
            if (texImp.textureType == TextureImporterType.Default)
            {
                var texture = AssetDatabase.LoadAssetAtPath<Texture2D>(texImp.assetPath);
                rez = Mathf.ClosestPowerOfTwo(Mathf.RoundToInt(Mathf.Lerp(
                    platformSettings.MagicMinimumTextureResolution,
                    platformSettings.MaxTextureResolution,
                    RateMagicSize(platformSettings, texture))));
            }
        }
        
        var changed = false;
        if (settings.format != TextureImporterFormat.Automatic)
        {
            settings.format = TextureImporterFormat.Automatic;
            changed = true;
        }

        if (settings.maxTextureSize != rez)
        {
            settings.maxTextureSize = rez;
            changed = true;
        }

        if (settings.crunchedCompression != allowCrunch)
        {
            settings.crunchedCompression = allowCrunch;
            changed = true;
        }

        // The stored quality is clamped to 0..100.
        if (settings.compressionQuality != platformSettings.CrunchLevel)
        {
            settings.compressionQuality = Mathf.Clamp(platformSettings.CrunchLevel, 0, 100);
            changed = true;
        }

        // Compression tiers apply only when CompressTextures is set: 99 and above is Uncompressed,
        // 70–98 CompressedHQ, 30–69 Compressed, below 30 CompressedLQ. For example, 75 selects
        // CompressedHQ. When compression is off, the existing setting is kept.
        if (shouldCompress)
        {
            if (compressionLevel >= 99)
            {
                if (settings.textureCompression != TextureImporterCompression.Uncompressed)
                {
                    settings.textureCompression = TextureImporterCompression.Uncompressed;
                    changed = true;
                }
            }
            else if (compressionLevel >= 70)
            {
                if (settings.textureCompression != TextureImporterCompression.CompressedHQ)
                {
                    settings.textureCompression = TextureImporterCompression.CompressedHQ;
                    changed = true;
                }
            }
            else if (compressionLevel >= 30)
            {
                if (settings.textureCompression != TextureImporterCompression.Compressed)
                {
                    settings.textureCompression = TextureImporterCompression.Compressed;
                    changed = true;
                }
            }
            else
            {
                if (settings.textureCompression != TextureImporterCompression.CompressedLQ)
                {
                    settings.textureCompression = TextureImporterCompression.CompressedLQ;
                    changed = true;
                }
            }
        }
        
        
        if (!changed)
        {
            return false;
        }

        // Writes the override for the target named inside settings, as returned by
        // GetPlatformTextureSettings.
        texImp.SetPlatformTextureSettings(settings);
        return true;
    }

    /// <summary>
    /// Lists every file the given scenes depend on, plus the scenes themselves, in a window sorted
    /// from largest to smallest. Missing files are logged as warnings and shown as 0 bytes.
    /// </summary>
    private void ShowUploadReport(Scene[] scenes, space.ValviVik.VirtualGoodBaseInternal item, string zpath)
    {
        var deps = new List<string>();
        var originalScenePaths = scenes.Select(i => i.path).ToArray();
        var dependencies = AssetDatabase.GetDependencies(originalScenePaths).Distinct().ToArray();
        foreach (var d in dependencies)
        {
            if (!File.Exists(d))
            {
                Debug.LogWarning("Warning, could not find file: " + d + " this may happen with FBM packages.");
            }
        }

        var badExtensions = new List<string>();
        deps.AddRange(dependencies.Where(i => !badExtensions.Any(e => i.Contains(e))));
        deps.AddRange(originalScenePaths);

        // Distinct drops paths that appear both as dependencies and as scene paths, so each file
        // gets one row.
        LargestFilesWin.WindowShow(deps.Distinct()
            .Select(i => new LargeFileEntry { Bytes = File.Exists(i) ? new FileInfo(i).Length : 0, Filename = i })
            .OrderByDescending(i => i.Bytes)
            .ToArray());
    }

    /// <summary>
    /// Gathers the same file list as ShowUploadReport and hands it, with the scenes and item, to
    /// the packager, which writes to zpath.
    /// </summary>
    private static void PackageScenes(Scene[] scenes, space.ValviVik.VirtualGoodBaseInternal item, string zpath)
    {
        var deps = new List<string>();
        var originalScenePaths = scenes.Select(i => i.path).ToArray();
        var dependencies = AssetDatabase.GetDependencies(originalScenePaths).Distinct().ToArray();
        foreach (var d in dependencies)
        {
            if (!File.Exists(d))
            {
                Debug.LogWarning("Warning, could not find file: " + d + " this may happen with FBM packages.");
            }
        }

        var badExtensions = new List<string>();
        deps.AddRange(dependencies.Where(i => !badExtensions.Any(e => i.Contains(e))));
        deps.AddRange(originalScenePaths);

        // The file list ends with the scene paths themselves, so the scenes are packaged even if
        // GetDependencies leaves them out.
        SpacePackUtility.UnityPackager.PackageAssets(deps.ToArray(), 
            false, 
            zpath, 
            scenes,
            item);
    }

    /// <summary>
    /// True when any given object is a prefab or model prefab instance of asset, or when any
    /// visible object-reference field on its components points at asset. If asset is a GameObject,
    /// a reference to any of its components also counts. Hidden properties are not scanned.
    /// </summary>
    private static bool IsReferencedBy(UnityEngine.Object asset, GameObject[] objects)
    {
        var assetComponents = asset is GameObject ? ((GameObject)asset).GetComponents<Component>() : null;
        foreach (var go in objects)
        {
            if (PrefabUtility.GetPrefabType(go) == PrefabType.PrefabInstance && PrefabUtility.GetPrefabParent(go) == asset)
            {
                return true;
            }
            if (PrefabUtility.GetPrefabType(go) == PrefabType.ModelPrefabInstance && PrefabUtility.GetPrefabParent(go) == asset)
            {
                return true;
            }

            foreach (var component in go.GetComponents<Component>())
            {
                // Missing scripts leave null component slots, which the implicit bool conversion
                // skips.
                if (!component) continue;

                var serialized = new SerializedObject(component);
                var property = serialized.GetIterator();
                while (property.NextVisible(true))
                {
                    if (property.propertyType != SerializedPropertyType.ObjectReference) continue;

                    if (property.objectReferenceValue == asset)
                    {
                        return true;
                    }
                    if (assetComponents != null && assetComponents.Any(c => property.objectReferenceValue == c))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the size report for the given scenes using the component's virtual good and a fresh
    /// temp zip path.
    /// </summary>
    private void GetUploadReport(SceneSaveSettingsBaseInternal target, Scene[] scenes, bool noSave=false)
    {
        var item = target.GetComponent<space.ValviVik.VirtualGoodBaseInternal>();
        // The "N" format gives 32 hex digits without dashes, so every call gets a new file name in
        // the system temp folder.
        var tmpcreationfilename = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");

        ShowUploadReport(scenes, item, tmpcreationfilename);
    }
    

    /// <summary>
    /// One row of the size report: an asset path and its size on disk in bytes.
    /// </summary>
    [System.Serializable]
    public class LargeFileEntry
    {
        public string Filename;
        public long Bytes;
    }

    
    /// <summary>
    /// Editor window that lists the entries in the order WindowShow received them.
    /// </summary>
    [System.Serializable]
    public class LargestFilesWin : EditorWindow
    {
        /// <summary>
        /// Set only by WindowShow. OnGUI draws it as-is.
        /// </summary>
        public LargeFileEntry[] Files;

        private Vector2 _scroll;
        
        #region statics
        
        internal static void WindowShow(LargeFileEntry[] result)
        {
            // GetWindow returns the open instance of this window if there is one, so a second
            // report replaces the first report's rows.
            var window = (LargestFilesWin)GetWindow(typeof(LargestFilesWin), false, "Upload Filesizes Report");
            window.Files = result;
            window.Show();
        }

        /// <summary>
        /// Return a formatted string of a given memory size.
        /// </summary>
        /// <param name="memSizeKB">
        /// The size to be formatted, in Kilobytes..
        /// </param>
        /// <returns>
        /// The formatted string.
        /// </returns>
        public static string FormatSizeString(long memSizeKB)
        {
            // Input is in kilobytes. Below 1024 it prints whole KB, otherwise MB to two decimals.
            // For example, 512 gives 512KB and 1536 gives 1.50MB.
            if (memSizeKB < 1024)
            {
                return memSizeKB + "KB";
            }

            return (memSizeKB / 1024f).ToString("0.00") + "MB";
        }

        #endregion
        
        #region inspector
        
        /// <summary>
        /// Draws one row per entry inside a scroll view with an always-visible vertical bar.
        /// </summary>
        public void OnGUI()
        {
            GUILayout.Label("Largest Files", EditorStyles.boldLabel);
            _scroll = GUILayout.BeginScrollView(_scroll, false, true);
            foreach(var f in Files)
            {            
                GUILayout.BeginHorizontal();
                GUILayout.Label(f.Filename, GUILayout.ExpandWidth(true));
                // Integer division turns bytes into whole kilobytes, so files under 1024 bytes
                // show as 0KB.
                GUILayout.Label(FormatSizeString(f.Bytes/1024), GUILayout.Width(75));
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();

        }

        #endregion
        
    }

    

    /// <summary>
    /// Runs the upload steps in order: create the item ID, save assets, require a non-zero ID,
    /// rebuild the object database, save scenes and assets, pack everything into a temp zip, submit
    /// it, then save the active scene. Setting noSave builds the package but skips submission and
    /// the final save.
    /// </summary>
    public static void UploadItem(SceneSaveSettingsBaseInternal target, Scene[] scenes, bool noSave=false)
    {
        var item = target.GetComponent<space.ValviVik.VirtualGoodBaseInternal>();

        if (!SpaceComms.SubmissionService.CreateItem(item))
        {
            Debug.LogError("Unable to create item ID due to errors, aborting.");
            return;
        }

        // Ensure it's all saved to the project
        AssetDatabase.SaveAssets();

        // A successful CreateItem can still leave ID at zero. Submission needs a real ID, so the
        // upload stops here.
        if (item.ID == 0)
        {
            Debug.LogError("Warning - Good ID is still 0");
            return;
        }
        
        Debug.Log("Creating Object Database");
        // The database is rebuilt before the final save, so the saved scenes hold its result when
        // they are packaged.
        target.RebuildDatabase();

        Debug.Log("Saving scenes for final time...");
        bool success = EditorSceneManager.SaveOpenScenes();
        AssetDatabase.SaveAssets();

        Debug.Log("Creating Submission Package");
        var tmpcreationfilename = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");

        PackageScenes(scenes, item, tmpcreationfilename);


        // Package created, perform submission
        if (File.Exists(tmpcreationfilename) && !noSave)
        {
            Debug.Log("Submitting Package...");
            
            var conf = SpaceComms.SubmissionService.SubmitFile(item, tmpcreationfilename, space.ValviVik.ContentType.Region);

            // The active scene is saved again after submission, so any changes made during
            // submission are kept.
            EditorSceneManager.SaveScene(SceneManager.GetActiveScene());
        }

    }
    #endregion 
}

#pragma warning restore 618
