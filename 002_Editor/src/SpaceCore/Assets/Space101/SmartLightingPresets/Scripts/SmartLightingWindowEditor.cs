/*
 * Editor window with two tabs that writes lighting state into the open scene. The first tab maps a
 * scene type and size choice onto global lightmapping settings, can rebuild the navigation mesh to
 * place light probes over the walkable area, and can then start a bake. The second tab lists
 * preset assets found in the project as a grid of preview buttons. It also has a three-light
 * generator: its inputs feed RecalculateLights, and ExecuteLights turns the results into a rig of
 * directional lights plus trilight ambient settings. Init calls Reload before showing the window,
 * and OnGUI calls Reload again when drawing hits a null reference.
 */
using UnityEditor;
using UnityEngine;
using UnityEngine.AI;
using System.Linq;
using System.Collections.Generic;

public class SmartLightingWindow : EditorWindow {
    /// <summary>
    /// Static, so it is shared by every window. Reload sets it up, and it draws each preset button
    /// with its preview image above the name at a fixed height of 120.
    /// </summary>
    private static GUIStyle PreviewButton;
    /// <summary>
    /// Only Reload fills this. The presets tab reads its Length, so drawing that tab before Reload
    /// runs throws, and the catch in OnGUI then calls Reload.
    /// </summary>
    private SmartLightingPresetBaseInternal[] KnownPresets;
    private Vector2 ScrollPos;

    #region Baking Stuff

    enum SceneType { Indoors, Outdoors }
    enum BakingType
    {
        NoBaking,
        RoomSized,
        BuildingSized,
        BlockSized,
        SmallCitySized,
        LargeCitySized
    }
    /// <summary>
    /// When true, ApplyBakingSettings turns on baked GI with the progressive CPU lightmapper; when
    /// false, it turns on realtime GI with Enlighten.
    /// </summary>
    private bool TickRealtime = true;
    /// <summary>
    /// When true, both Apply buttons in the baking tab also rebuild the navmesh-driven light probe
    /// rig.
    /// </summary>
    private bool AutoProbe = true;

    private SceneType Scene;
    private BakingType Baking;

    #endregion

    /// <summary>
    /// Inputs of the simple scheme. RecalculateLights derives SkyIntensity, BounceIntensity and the
    /// three CalcLight colours from these.
    /// </summary>
    private float Intensity;
    private float SkyIntensity;
    private float BounceIntensity;
    private Color SkyColor;
    private Color SunColor;
    private Color GroundColor;

    /// <summary>
    /// Key, sky and bounce light colours, in that order. The Results section shows them read-only,
    /// and ExecuteLights copies them onto the created lights.
    /// </summary>
    private Color CalcLight1;
    private Color CalcLight2;
    private Color CalcLight3;

    /// <summary>
    /// Multiplier on the bounce light intensity and on the equator and ground ambient colours.
    /// Reload overwrites this 1.5 with 2.5.
    /// </summary>
    float BounceBoost = 1.5f;

    private GUIStyle _wrappedMini;
    /// <summary>
    /// Index into _tabs: 0 draws the baking section and 1 draws the presets section.
    /// </summary>
    private int _tab;
    private string[] _tabs = new[] { "Baked Lighting", "Presets" };

    [MenuItem("Space/Lighting/Smart Lighting Presets")]
    public static void Init() {
        // GetWindow reuses an already open window of this type, so Init also resets the inputs of
        // an existing window through Reload.
        SmartLightingWindow window = GetWindow<SmartLightingWindow>();
        window.titleContent = new GUIContent("Space Smart Lighting");

        window.Reload();
        window.Show();
    }

    protected void Reload() {
        PreviewButton = new GUIStyle(EditorStyles.miniButton);
        PreviewButton.alignment = TextAnchor.LowerLeft;
        PreviewButton.imagePosition = ImagePosition.ImageAbove;
        PreviewButton.padding = new RectOffset(8, 8, 8, 8);
        PreviewButton.fixedHeight = 120f;

        // Default inputs. Every call to Reload resets any values entered in the window.
        Intensity = 1.25f;
        BounceBoost = 2.5f;

        SkyColor = MiscHelpers.HexToColor("#CEE7FF00");
        SunColor = MiscHelpers.HexToColor("#FFF6CE00");
        GroundColor = MiscHelpers.HexToColor("#544D4600");

        // Runs after the inputs are set, so the Results section matches them from the first draw.
        RecalculateLights();

        // Find all known presets in the project
        var guids = AssetDatabase.FindAssets("t:SmartLightingPreset");
        var paths = new List<string>();
        foreach (var guid in guids) {
            string path = AssetDatabase.GUIDToAssetPath(guid);
            paths.Add(path);
        }

        // Assets that do not load as SmartLightingPresetBaseInternal come back null and are
        // dropped, so KnownPresets holds only loaded presets.
        KnownPresets = paths.Select(p => AssetDatabase.LoadAssetAtPath<SmartLightingPresetBaseInternal>(p)).
            Where(o => o != null).ToArray();
    }

    private void RecalculateLights() {
        CalcLight1 = SunColor;
        CalcLight2 = SkyColor;
        // With the defaults, Intensity 1.25 gives SkyIntensity 0.25 and BounceIntensity 1.25 × 0.3
        // × 2.5 = 0.9375.
        SkyIntensity = Intensity * 0.2f;
        BounceIntensity = Intensity * 0.3f * BounceBoost;

        // GroundColor is intended to simulate a light from 'underneath', but it is too much,
        // so we set its colour to a slightly de-saturated colour combining the sun and ground colours.
        Color HSV = SunColor * GroundColor;
        float h, s, v;
        // The colours are multiplied channel by channel, so the ground colour is tinted by the
        // sun. Hue and value are then kept and only saturation changes.
        Color.RGBToHSV(HSV, out h, out s, out v);
        // Clamped to 0–1: a saturation of 0.5 becomes 0.65, while 0.9 would become 1.17 and is
        // held at 1.
        s = Mathf.Clamp01(s * 1.3f);
        HSV = Color.HSVToRGB(h, s, v);

        CalcLight3 = HSV;
    }

    private void ExecuteLights() {
        // Recalculated first so the rig uses the current inputs even if no field change triggered
        // RecalculateLights.
        RecalculateLights();

        // Find and DELETE old instance
        var prevRig = FindObjectOfType<SmartLightingInstanceBaseInternal>();
        if (prevRig != null) {
            // Only this removal is registered with Undo; the component removals below take effect
            // immediately.
            Undo.RegisterCompleteObjectUndo(prevRig.gameObject, "Delete old SLIBI");
            DestroyImmediate(prevRig.gameObject);
        }

        // Remove existing (old) post zones
        var PostZones = FindObjectsOfType<PostZoneBaseInternal>().Where(t => t.GlobalDefaultZone);
        // Only zones flagged GlobalDefaultZone are removed, and only their component is destroyed,
        // not their GameObject.
        foreach (var zone in PostZones) {
            DestroyImmediate(zone);
        }

        // Remove existing Volumetric Lights
        var lights = FindObjectsOfType<VolumetricLight>();
        foreach (var light in lights) {
            DestroyImmediate(light);
        }

        // Directional Light components found in the scene are removed so they do not add to the
        // three directional lights created below.
        var directionals = FindObjectsOfType<Light>().Where(l => l.type == LightType.Directional);
        foreach (var light in directionals) {
            DestroyImmediate(light);
        }

        // Create rig
        GameObject rig = new GameObject("Smart Lighting Presets");
        rig.AddComponent<SmartLightingInstanceBaseInternal>();

        // Setup ambients
        RenderSettings.ambientSkyColor = (SkyColor * 0.2f) * Intensity;
        RenderSettings.ambientEquatorColor = (SkyColor * 0.1f) * Intensity * BounceBoost;
        RenderSettings.ambientGroundColor = (GroundColor * 0.3f) * Intensity * BounceBoost;

        // Trilight mode makes the three ambient colours above take effect. Fog is left disabled,
        // with a linear range starting at 999998 units.
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
        RenderSettings.ambientIntensity = 1f;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogEndDistance = 999999;
        RenderSettings.fogStartDistance = 999998;
        RenderSettings.fog = false;

        // Create lights
        GameObject sunRig = new GameObject("Sun Light");
        sunRig.transform.parent = rig.transform;
        // The bounce light below takes the inverse of this rotation rather than a fixed angle, so
        // changing these angles also moves the bounce light.
        sunRig.transform.rotation = Quaternion.Euler(50, -30, 0);

        GameObject skyRig = new GameObject("Sky Light");
        skyRig.transform.parent = rig.transform;
        // A pitch of 90 points the sky light straight down.
        skyRig.transform.rotation = Quaternion.Euler(90, 0, 0);

        GameObject bounceRig = new GameObject("Bounce Light");
        bounceRig.transform.parent = rig.transform;
        bounceRig.transform.rotation = Quaternion.Inverse(sunRig.transform.rotation);

        // Add lights
        var Sun = sunRig.AddComponent<Light>();
        var Sky = skyRig.AddComponent<Light>();
        var Bounce = bounceRig.AddComponent<Light>();

        Sun.intensity = Intensity;
        Sky.intensity = SkyIntensity;
        Bounce.intensity = BounceIntensity;

        // Decorate
        Sun.color = CalcLight1;
        Sky.color = CalcLight2;
        Bounce.color = CalcLight3;

        // Only the sun casts shadows; the sky and bounce lights add light without shadows.
        Sun.shadows = LightShadows.Soft;
        Sky.shadows = LightShadows.None;
        Bounce.shadows = LightShadows.None;

        Sun.type = LightType.Directional;
        Sky.type = LightType.Directional;
        Bounce.type = LightType.Directional;
    }

    private void ApplyBakingSettings() {
        // The defaults 7 and 0.1 match BuildingSized. Each size case overwrites both values, while
        // NoBaking keeps them and only turns baking off.
        bool enableBaking = true;
        float bakeres = 7, realres = 0.1f;
        // Indoors and Outdoors differ only for BlockSized and larger, where outdoor scenes get a
        // lower bake resolution: SmallCitySized bakes at 1 indoors but 0.2 outdoors. Realtime
        // resolution is the same for both.
        switch (Scene) {
            case SceneType.Indoors:
                switch(Baking) {
                    case BakingType.NoBaking: enableBaking = false; break;
                    case BakingType.LargeCitySized: realres = 0.0001f; bakeres = 0.5f; break;
                    case BakingType.SmallCitySized: realres = 0.001f; bakeres = 1f; break;
                    case BakingType.BlockSized: realres = 0.01f; bakeres = 2; break;
                    case BakingType.BuildingSized: realres = 0.1f; bakeres = 7; break;
                    case BakingType.RoomSized: realres = 0.5f; bakeres = 30; break;
                }
                break;
            case SceneType.Outdoors:
                switch (Baking) {
                    case BakingType.NoBaking: enableBaking = false; break;
                    case BakingType.LargeCitySized: realres = 0.0001f; bakeres = 0.1f; break;
                    case BakingType.SmallCitySized: realres = 0.001f; bakeres = 0.2f; break;
                    case BakingType.BlockSized: realres = 0.01f; bakeres = 1f; break;
                    case BakingType.BuildingSized: realres = 0.1f; bakeres = 7; break;
                    case BakingType.RoomSized: realres = 0.5f; bakeres = 30; break;
                }
                break;
        }

        LightmapEditorSettings.bakeResolution = bakeres;
        LightmapEditorSettings.textureCompression = true;
        LightmapEditorSettings.realtimeResolution = realres;
        // When baking is enabled exactly one GI mode is on, and NoBaking turns both off.
        // TickRealtime true gives baked GI, and false gives realtime GI.
        Lightmapping.bakedGI = enableBaking && TickRealtime;
        Lightmapping.realtimeGI = enableBaking && !TickRealtime;
        // OnDemand means lighting is computed only when a bake is started, for example by the
        // Apply and Bake Now button.
        Lightmapping.giWorkflowMode = Lightmapping.GIWorkflowMode.OnDemand;
        // The lightmapper follows TickRealtime whether or not baking is enabled.
        LightmapEditorSettings.lightmapper = TickRealtime ? LightmapEditorSettings.Lightmapper.ProgressiveCPU : LightmapEditorSettings.Lightmapper.Enlighten;
    }

    private void CreateAutoProbeRig() {
        // Remove existing
        GameObject oldRig = GameObject.Find("Automatic Light Probe Rig");

        if (oldRig != null) {
            DestroyImmediate(oldRig);
        }

        GameObject rig = new GameObject("Automatic Light Probe Rig");
        rig.transform.position = Vector3.zero;
        rig.transform.rotation = Quaternion.identity;
        rig.transform.localScale = Vector3.one;

        // The finally block clears the progress bar even if the navmesh build or the probe
        // placement throws.
        try {
            // Apply a progress bar since it's slow
            EditorUtility.DisplayProgressBar("Building Nav Mesh", "Calculating a navmesh...", 0.5f);

            // Required for the probe placement script
            // Refresh the mesh
            UnityEditor.AI.NavMeshBuilder.BuildNavMesh();

            GameObject probeRig = new GameObject();
            probeRig.transform.parent = rig.transform;
            probeRig.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);

            ProbeNavMesh probePlacer = probeRig.AddComponent<ProbeNavMesh>();
            probeRig.AddComponent<LightProbeGroup>();

            // The triangulation reads the navmesh that was just built, which is why BuildNavMesh
            // must run first.
            var navmesh = NavMesh.CalculateTriangulation();

            // Calculate the total area of the NavMesh
            int[] indices = navmesh.indices;
            Vector3[] verts = navmesh.vertices;
            float totalArea = 0;
            for (int i = 0; i < indices.Length; i += 3) {
                // For each tri, get their verts
                Vector3 a = verts[indices[i]];
                Vector3 b = verts[indices[i + 1]];
                Vector3 c = verts[indices[i + 2]];
                Vector3 cross = Vector3.Cross(a - b, a - c);
                totalArea += cross.magnitude * 0.5f;
            }

            // Link that to density
            float density = 10;
            // Larger scene sizes map to higher Density values, from 4 for RoomSized to 50 for
            // LargeCitySized. NoBaking uses 20, the same as SmallCitySized.
            switch (Baking) {
                case BakingType.LargeCitySized: density = 50; break;
                case BakingType.SmallCitySized: density = 20; break;
                case BakingType.BlockSized: density = 10; break;
                case BakingType.BuildingSized: density = 7; break;
                case BakingType.RoomSized: density = 4; break;
                case BakingType.NoBaking: density = 20; break;
            }

            probePlacer.Density = density;
            // Four probe layers at heights 0.05, 1, 5.05 and 15. Only the lowest layer skips
            // physics, and the upper two keep 0.2 from the hit point instead of 0.05.
            probePlacer.Levels = new[] {
                    new ProbeNavMeshLevel { Height = 0.05f, SpaceFromHit = 0.05f, UsePhysics = false },
                    new ProbeNavMeshLevel { Height = 1f, SpaceFromHit = 0.05f, UsePhysics = true },
                    new ProbeNavMeshLevel { Height = 5.05f, SpaceFromHit = 0.2f, UsePhysics = true },
                    new ProbeNavMeshLevel { Height = 15f, SpaceFromHit = 0.2f, UsePhysics = true },};

            probePlacer.Update = true;
            probePlacer.ForceUpdate();
        } finally {
            EditorUtility.ClearProgressBar();
        }

        return;
    }

    public void OnGUI() {
        try {
            // Built once and reused across draws; rich text lets the tip below render its bold
            // tags.
            if (_wrappedMini == null) {
                _wrappedMini = new GUIStyle(EditorStyles.miniLabel);
                _wrappedMini.wordWrap = true;
                _wrappedMini.richText = true;
            }

            // Calculate columns
            int columns = Mathf.Clamp(Mathf.FloorToInt((position.width - 10) / 146), 1, 999);

            // Show helpbox
            EditorGUILayout.HelpBox("This is a new experimental feature, please give us your feedback in the forum!", MessageType.Info);

            // Read out toggles and buttons from here
            _tab = GUILayout.Toolbar(_tab, _tabs, GUILayout.Height(35));

            if (_tab == 0) {
                GUILayout.Label("Baked Lighting Presets", EditorStyles.boldLabel);

                // Mark: Bake unity quality settings
                GUILayout.BeginVertical(EditorStyles.helpBox);
                GUILayout.Label("Tip: Baked lighting requires marking your objects <b>Lightmap Static</b> (and possibly <b>Navigation Static</b>). This can be done easily from the inspector on various objects, if your objects are not moving in the scene, it is recommended to make them static.", _wrappedMini);

                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("Read More", GUILayout.Width(80))) {
                    string url = "https://docs.unity3d.com/Manual/StaticObjects.html";
                    Application.OpenURL(url);
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical(GUI.skin.box);
                GUILayout.BeginVertical(GUI.skin.box);
                TickRealtime = GUILayout.Toggle(TickRealtime, "Optimise for static lighting", EditorStyles.toggle);
                EditorGUILayout.HelpBox("Tick this if you don't use a day/night cycle or animated major light sources.", MessageType.Info, true);
                GUILayout.EndVertical();

                GUILayout.BeginVertical(GUI.skin.box);
                AutoProbe = GUILayout.Toggle(AutoProbe, "Create probe rig", EditorStyles.toggle);
                EditorGUILayout.HelpBox("Creates or replaces light probes based on navigable area (set your content static before clicking Apply). Note, this will be very slow on scenes larger than 2km x 2km.", MessageType.Info, true);
                GUILayout.EndVertical();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Scene Type", GUILayout.Width(150));
                Scene = (SceneType)EditorGUILayout.EnumPopup(Scene);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Baking Resolution", GUILayout.Width(150));
                Baking = (BakingType)EditorGUILayout.EnumPopup(Baking);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                // Apply writes the settings and probes without baking. The next button does the
                // same and then starts an asynchronous bake.
                if (GUILayout.Button("Apply", GUILayout.Width(60))) {
                    ApplyBakingSettings();
                    if (AutoProbe) {
                        CreateAutoProbeRig();
                    }
                }

                if (GUILayout.Button("Apply and Bake Now", GUILayout.Width(140))) {
                    ApplyBakingSettings();
                    if (AutoProbe) {
                        CreateAutoProbeRig();
                    }

                    // Started last, after the settings and probes are in place.
                    Lightmapping.BakeAsync();
                }
                GUILayout.EndHorizontal();
                GUILayout.EndHorizontal();

                GUILayout.EndVertical();
            }

            if (_tab == 1) {
                GUILayout.Label("Automatic Preset Styles (" + KnownPresets.Length + " availible)", EditorStyles.boldLabel);
                ScrollPos = GUILayout.BeginScrollView(ScrollPos, false, true);
                // Rows step by the column count. With 7 presets and 3 columns the rows start at 0,
                // 3 and 6, and the check below skips indexes 7 and 8 in the last row.
                for (int i = 0; i < KnownPresets.Length; i += columns) {
                    GUILayout.BeginHorizontal();
                    for (int u = 0; u < columns; u++) {
                        int index = i + u;
                        if (KnownPresets.Length > index) // Safety check
                        {
                            SmartLightingPresetBaseInternal preset = KnownPresets[index];
                            GUIContent content = new GUIContent();
                            content.image = preset.Preview;
                            content.text = preset.Name;
                            content.tooltip = preset.Description;

                            // A click applies the preset to the scene at once, with no
                            // confirmation.
                            if (GUILayout.Button(content, PreviewButton, GUILayout.Width(140))) {
                                // Signal the preset to fire
                                preset.ApplyToScene();
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                }

                if (GUILayout.Button("Save Current Scene to Preset", GUILayout.Height(50))) {
                    SmartLightingPresetFactory.CreateLightingPresetFromScene();
                }

                // Create a simple editor here for quickly building lighting in the scene
                GUILayout.BeginVertical(GUI.skin.box);
                GUILayout.Label("Create simple scheme", EditorStyles.boldLabel);
                GUILayout.Label("This tool creates a simple, but usable three-light setup automatically, just input the approximate colours for your scene, and it will create a sensible lighting rig matching the parameters.", EditorStyles.wordWrappedLabel);

                // Reset so that only edits in the fields below, not earlier controls in this draw,
                // trigger the recalculation.
                GUI.changed = false;
                // The clamp applies to the stored value before it is shown. A typed 10 is kept for
                // this draw and becomes 8 on the next, so RecalculateLights can briefly see the
                // unclamped value.
                Intensity = EditorGUILayout.FloatField("Intensity", Mathf.Clamp(Intensity, 0, 8));
                BounceBoost = EditorGUILayout.FloatField("Bounce Boost", Mathf.Clamp(BounceBoost, 0, 4));
                SkyColor = EditorGUILayout.ColorField("Sky Color", SkyColor);
                SunColor = EditorGUILayout.ColorField("Sun Color", SunColor);
                GroundColor = EditorGUILayout.ColorField("Ground Color", GroundColor);
                if (GUI.changed) {
                    RecalculateLights();
                }

                GUILayout.Space(5);
                GUILayout.Label("Results", EditorStyles.boldLabel);
                // Disabling GUI makes the result fields read-only. It is re-enabled before the
                // Apply button, which would otherwise be disabled too.
                GUI.enabled = false;
                EditorGUILayout.ColorField("Key Light", CalcLight1);
                GUILayout.Label("Intensity: " + Intensity.ToString("F2"), EditorStyles.wordWrappedLabel);

                EditorGUILayout.ColorField("Sky Light", CalcLight2);
                GUILayout.Label("Sky Intensity: " + SkyIntensity.ToString("F2"), EditorStyles.wordWrappedLabel);

                EditorGUILayout.ColorField("Bounce Light", CalcLight3);
                GUILayout.Label("Bounce Intensity: " + BounceIntensity.ToString("F2"), EditorStyles.wordWrappedLabel);

                GUI.enabled = true;
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("Apply", GUILayout.Width(60))) {
                    ExecuteLights();
                }
                GUILayout.EndHorizontal();

                GUILayout.EndVertical();

                GUILayout.EndScrollView();
            }
        } catch (System.NullReferenceException) {
            // Reload rebuilds PreviewButton and KnownPresets, which are null when the window is
            // drawn without Init. The exception is still rethrown, so the next draw uses the
            // rebuilt state, and this also resets the simple scheme inputs.
            Reload();
            throw;
        }
    }
}
