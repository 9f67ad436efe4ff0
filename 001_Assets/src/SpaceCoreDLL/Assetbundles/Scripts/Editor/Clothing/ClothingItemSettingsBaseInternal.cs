/*
 * Editor-side clothing component that stores an item's setup and turns its meshes into data tied
 * to a character skeleton template. SetDefaultSkeleton resolves a skeleton from Gender, and
 * SkeletonManager.GetTemplate then supplies the template body whose mesh, bones and bind poses
 * every later step reads. The auto-skin path weights each clothing vertex from the four nearest
 * template vertices, can pin it to the nearest core bone, smooths weights across triangles, then
 * saves a mesh asset and swaps the renderer. Prepare migrates LOD data, fills per-LOD occlusion
 * and binding lookups and bone names, records cloth colliders and attachment offsets in
 * InternalSettings, and marks it prepared. SoftPrepare runs only the occlusion and binding part,
 * and ResetForReSkin turns skinned renderers back into static ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEditor;

/// <summary>
/// Internal use only!!
/// Don't make instances of this, use the subclass.
/// </summary>
[Serializable]
[AddComponentMenu("")]
public class ClothingItemSettingsBaseInternal : MonoBehaviour
{
#region BASE DATA
    [HideInInspector]
    public int ClothingItemID = 0;

    [Header("Clothing Setup")]
    public ClothingSlot Slots;
    public ClothingItemLayer Layer;
    public bool SkipDeletion = false;

    /// <summary>
    /// When false, Prepare clears mainTexture on every material of each child SkinnedMeshRenderer.
    /// These are shared materials, so the change lands on the material assets themselves.
    /// </summary>
    public bool KeepMaterialsAlways = false;

    public bool RestrictCustomisation = false;

    /// <summary>
    /// Read only by SetDefaultSkeleton, which derives Skeleton from it while Skeleton is zero or
    /// below.
    /// </summary>
    [HideInInspector]
    public Gender Gender = Gender.Unknown;
    /// <summary>
    /// Passed with a LOD to SkeletonManager.GetTemplate. Values of zero or below count as unset and
    /// are replaced by SetDefaultSkeleton when Gender is known.
    /// </summary>
    [HideInInspector]
    public int Skeleton = 0;

    [Header("Attachment Setup")]
    public bool Attachment = false;
    /// <summary>
    /// Prepare reads the item's local offset relative to this bone, stores it together with the
    /// bone's name, and then clears this field.
    /// </summary>
    public Transform AttachToThisBone;

    /// <summary>
    /// Each Bounds is tested against template vertices in the template mesh's own space, before the
    /// gizmo rotation. Matching vertices are drawn as orange cubes.
    /// </summary>
    [HideInInspector]
    public Bounds[] DeletionZones;
    /// <summary>
    /// Tested after DeletionZones. A vertex inside both kinds of zone gets an orange cube and then
    /// a green one at the same spot.
    /// </summary>
    [HideInInspector]
    public Bounds[] KeepZones;

    /// <summary>
    /// Holds per-LOD key data reached through FindOrCreate, along with bone names, cloth colliders,
    /// attachment offsets and the prepared flag. Skinned preparation stops with an error if it is
    /// null.
    /// </summary>
    [HideInInspector]
    public ClothingItemInternalSettings InternalSettings;

    /// <summary>
    /// May be null. CalculateOcclusionsAndBinding creates it and its LevelOfDetail for skinned
    /// items, while both ConvertToSkinned methods require both to be set already.
    /// </summary>
    [Header("Extended Settings")]
    public ClothingItemExtendedSettings ExtraSettings = null;

    [Header("Skin Setup")]
    public bool OnlyContainsSkin = false;
    public Material[] ReplacementSkin;

    public float ObscurationDistance = 0.01f;
    public float ObscurationDistanceHigh = 0.005f;
    public float ObscurationDistanceLow = 0.03f;

    [HideInInspector]
    public int Tab1 = 0;
    [HideInInspector]
    public int Tab2 = 0;
    [HideInInspector]
    public int Tab3 = 0;

    /// <summary>
    /// Core bone names for the TypicalClothing auto-rig type: arms, forearms, hands, chest, spine,
    /// hips and both legs down to the feet. Each is matched by exact name against the template's
    /// bones.
    /// </summary>
    private string[] coreBonesTypical = new string[] { "RightArm", "LeftArm", "RightForeArm", "LeftForeArm", "RightHand", "LeftHand", "Chest", "Spine", "Hips", "LeftUpLeg", "RightUpLeg", "LeftLeg", "RightLeg", "LeftFoot", "RightFoot" };
    /// <summary>
    /// Used for every other auto-rig type. It is the same list without leg bones, so a vertex can
    /// only be pinned to a bone named here.
    /// </summary>
    private string[] coreBonesDress = new string[] { "RightArm", "LeftArm", "RightForeArm", "LeftForeArm", "RightHand", "LeftHand", "Chest", "Spine", "Hips" };

    /// <summary>
    /// Gizmo colour for template vertices inside a deletion zone. KeepGreen below marks keep zones
    /// the same way.
    /// </summary>
    static public readonly Color32 DeletionOrange = new Color32(255, 108, 0, 255);
    static public readonly Color32 KeepGreen = new Color32(132, 255, 0, 255);

    /// <summary>
    /// Requires all three: not an attachment, not skin-only, and no child skeleton carrying a
    /// RootTemplate. LOD migration, occlusion, binding and bone-name steps all check this first.
    /// </summary>
    public bool Skinned
    {
        get
        {
            return !Attachment && !OnlyContainsSkin &&
                (ExtraSettings == null || ExtraSettings.Skeleton == null || ExtraSettings.Skeleton.RootTemplate == null);
        }
    }

    public string DestinationBundleName
    {
        get
        {
            // Example: a name of "Red Shirt (v2)" becomes "Red_Shirt_(v2)" once spaces are
            // replaced, then "Red_Shirt_v2" once every character other than letters, digits,
            // space, hyphen and underscore is removed. The result is "Clothing_Red_Shirt_v2".
            Regex rgx = new Regex("[^a-zA-Z0-9 \\-_]");
            return "Clothing_" + rgx.Replace(name.Replace(" ", "_"), "");
        }
    }

    public string DestinationFilename
    {
        get { return "";}
    }

    public string DestinationURLName    
    {
        // The bundle name comes after a '#' separator.
        get {   return DestinationFilename + "#" + DestinationBundleName; }
    }

    /// <summary>
    /// Returns the same object as InternalSettings; the code below uses both names for it.
    /// </summary>
    public ClothingItemInternalSettings ClothingItemInternalSettings
    {
        get
        {
            return InternalSettings;
        }
    }

    public bool Validate(out string reason)
    {
        reason = "";

        return true;
    }

    public void ApplyBlenderFix()
    {
    }

    /// <summary>
    /// Converts each child SkinnedMeshRenderer back into a MeshFilter and MeshRenderer pair. With
    /// useSkinning, the mesh is rebound to the Medium template's bones and baked in that pose.
    /// </summary>
    public void ResetForReSkin(bool useSkinning = false)
    {
        // Every entry point calls SetDefaultSkeleton first, so that an item with only Gender set
        // resolves to a skeleton before GetTemplate is called.
        SetDefaultSkeleton();

        //create new
        SkinnedMeshRenderer[] outputs = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer s in outputs)
        {
            if (s != null)
            {
                Mesh m = null;
                // A fresh Mesh receives the bake, so the renderer's shared mesh asset is left
                // untouched.
                if (useSkinning)
                {
                    m = new Mesh();

                    GameObject templateToBindTo = SkeletonManager.GetTemplate(this.Skeleton, ClothingLOD.Medium);
                    if (templateToBindTo == null)
                    {
                        Debug.LogError("Unable to load skeleton template for skeleton: " + this.Skeleton);
                        // Returning here ends the loop, so renderers handled earlier stay
                        // converted and the rest stay skinned.
                        return;
                    }

                    //Set bone references to the Medium ones, at least.
                    s.bones = App.BoneMapper.FindTransformsByName(templateToBindTo.transform, InternalSettings.DoNotEditBoneData);
                    // This object is moved onto the template's position and rotation before
                    // baking, so the baked vertices line up with the template body.
                    transform.position = templateToBindTo.transform.position;
                    transform.rotation = templateToBindTo.transform.rotation;
                    s.BakeMesh(m);
                }
                else
                {
                    // Without skinning, no bones are rebound and the mesh comes from
                    // App.ObjectSpawner.FillArray applied to the current shared mesh.
                    m = App.ObjectSpawner.FillArray(s.sharedMesh, false);
                }

                // The new components are added and materials copied before the skinned renderer is
                // destroyed, so its materials are still readable at this point.
                MeshFilter mf = s.gameObject.AddComponent<MeshFilter>();
                mf.sharedMesh = m;
                MeshRenderer mr = s.gameObject.AddComponent<MeshRenderer>();
                mr.sharedMaterials = s.sharedMaterials;
                DestroyImmediate(s);
            }
        }
    }

    /// <summary>
    /// Builds the vertex lookup between the clothing mesh of one LOD and the template body mesh of
    /// the same LOD. It stores the result in that LOD's VertexMaps and returns false on a missing
    /// mesh.
    /// </summary>
    public bool CalculateBindingData(ClothingLOD lod)
    {
        // Non-skinned items have nothing to bind, and that counts as success.
        if (!Skinned)
            return true;

        SetDefaultSkeleton();

        // The LOD entry's Root object holds the clothing mesh, searched first among its children
        // and then on the root itself.
        GameObject existing = InternalSettings.FindOrCreate(lod, this).Root;

        //use existing mesh as a basis for skeleton calculations
        SkinnedMeshRenderer sm = existing.GetComponentInChildren<SkinnedMeshRenderer>() ?? existing.GetComponent<SkinnedMeshRenderer>();

        if (sm == null)
        {
            Debug.LogError("Unable to find Clothes mesh in " + gameObject.name);
            return false;
        }

        //Load the body template prior to the requested LOD.
        //This is because we need AT MINIMUM - hand, foot, arm data
        Mesh templateMesh = null;

        // The template is fetched for the same LOD as the clothing, so the lookups match that
        // LOD's body mesh.
        GameObject templateBody = SkeletonManager.GetTemplate(this.Skeleton, lod);
        if (templateBody != null)
            templateMesh = templateBody.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;

        if (templateMesh == null)
        {
            Debug.LogError("Unable to load skinned mesh for skeleton: " + this.Skeleton);
            return false;
        }

        // The lookups are written back into this LOD's entry, replacing any earlier VertexMaps.
        InternalSettings.FindOrCreate(lod, this).VertexMaps = GenerateLookupData(templateMesh, sm.sharedMesh);
        return true;
    }

    /// <summary>
    /// Returns reverse lookups from template vertices to clothing vertices, after an optional axis
    /// swap on the clothing side.
    /// </summary>
    private MeshLookupResult[] GenerateLookupData(Mesh skeleton, Mesh clothing)
    {
        // Mesh.vertices hands back a copy, so the swap below never changes the clothing mesh
        // itself.
        Vector3[] clothesVertices = clothing.vertices;

        if (ExtraSettings != null)
        {
            // With FlipYandZ set, each vertex (x, y, z) becomes (x, z, y). For example, (1, 2, 3)
            // becomes (1, 3, 2).
            if (ExtraSettings.WeightSettings != null && ExtraSettings.WeightSettings.FlipYandZ)
            {
                for (int i = 0; i < clothesVertices.Length; i++)
                    clothesVertices[i] = new Vector3(clothesVertices[i].x, clothesVertices[i].z, clothesVertices[i].y);
            }
        }

        // The template mesh and the possibly swapped clothing vertices go to FindReverseLookups,
        // with 0.05 as its third argument.
        MeshLookupResult[] vn = App.MeshLookupBuilder.FindReverseLookups(skeleton, clothesVertices, 0.05f);

        return vn;
    }

    /// <summary>
    /// Editor-only view of the Medium LOD's stored occlusion data, drawn as small cubes over a blue
    /// wireframe of the template body. Nothing is drawn in play mode, without InternalSettings,
    /// without a template mesh, or without both occlusion arrays.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
            return;

        SetDefaultSkeleton();

        ClothingLOD dataToShow = ClothingLOD.Medium;

        if (InternalSettings != null)
        {
            Mesh mesh = null;

            GameObject templateBody = SkeletonManager.GetTemplate(this.Skeleton, dataToShow);
            if (templateBody != null)
                mesh = templateBody.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;

            if (mesh == null)
                return;

            // FindOrCreate is used here, so selecting the object in the editor can add a Medium
            // entry if none exists.
            ClothingKeyData vd = InternalSettings.FindOrCreate(dataToShow, this);
            if (vd == null || vd.OccludedVerticesData == null || vd.PartialVerticesData == null)
                return;

            Vector3[] verts = mesh.vertices;
            Vector3[] normals = mesh.normals;

            Gizmos.color = Color.blue;
            // A -90 degree rotation about X maps (x, y, z) to (x, z, -y), which is the same
            // mapping used for each cube below, so cubes sit on the wireframe.
            Gizmos.DrawWireMesh(mesh, transform.position, Quaternion.Euler(-90f, 0, 0));

            // Index i is used for both the occlusion array and the template vertex array, so the
            // occlusion data is assumed to be laid out per template vertex.
            bool[] vertexData = vd.OccludedVerticesData;
            bool[] vertexDataPartial = vd.PartialVerticesData;
            // When the lengths differ, partial data is dropped and only the full occlusion flag is
            // shown.
            if (vertexDataPartial != null && vertexDataPartial.Length != vertexData.Length)
            {
                UnityEngine.Debug.LogWarning("Partial occlusion data length does not match.");
                vertexDataPartial = null;
            }

            //The blue-yellow data dots
            for (int i = 0; i < vertexData.Length; i++)
            {
                //Rotate -90 on X
                Vector3 transformedVert = new Vector3(verts[i].x, verts[i].z, -verts[i].y);
                // Zone tests use the vertex in mesh space, not the rotated drawing position, so
                // zone Bounds are authored in template mesh coordinates.
                Vector3 originalVert = new Vector3(verts[i].x, verts[i].y, verts[i].z);

                bool specialProcessing = false;

                //For debugging objects that we marked 'keep' or 'delete', so we can confirm
                //it's being picked up as expected
                if (DeletionZones != null)
                    foreach (Bounds b in DeletionZones)
                    {
                        if (b.Contains(originalVert))
                        {
                            Gizmos.color = DeletionOrange;
                            Gizmos.DrawCube(transformedVert + transform.position, new Vector3(0.01f, 0.01f, 0.01f));
                            specialProcessing = true;
                            break;
                        }
                    }

                if (KeepZones != null)
                    foreach (Bounds b in KeepZones)
                    {
                        if (b.Contains(originalVert))
                        {
                            Gizmos.color = KeepGreen;
                            Gizmos.DrawCube(transformedVert + transform.position, new Vector3(0.01f, 0.01f, 0.01f));
                            specialProcessing = true;
                            break;
                        }
                    }

                // Vertices not in any zone get a colour from the flags: red for occluded only,
                // cyan for occluded and partial, yellow for partial only. Vertices with neither
                // flag get no cube.
                if (specialProcessing == false)
                {
                    // Without valid partial data, only occluded vertices are drawn, in red.
                    if (vertexDataPartial == null)
                    {
                        if (vertexData[i] == true)
                        {
                            Gizmos.color = Color.red;
                            Gizmos.DrawCube(transformedVert + transform.position, new Vector3(0.01f, 0.01f, 0.01f));
                        }
                    }
                    else
                    {
                        if (vertexData[i] == true && vertexDataPartial[i] == true)
                        {
                            Gizmos.color = Color.cyan;
                            Gizmos.DrawCube(transformedVert + transform.position, new Vector3(0.01f, 0.01f, 0.01f));
                        }
                        else if (vertexData[i] == true)
                        {
                            Gizmos.color = Color.red;
                            Gizmos.DrawCube(transformedVert + transform.position, new Vector3(0.01f, 0.01f, 0.01f));
                        }
                        else if (vertexDataPartial[i] == true)
                        {
                            Gizmos.color = Color.yellow;
                            Gizmos.DrawCube(transformedVert + transform.position, new Vector3(0.01f, 0.01f, 0.01f));
                        }
                    }
                }
            }
        }
    }

#endregion
#region AUTO CONVERSION TO SKINNED
    public void ConvertToSkinnedGeo()
    {
        SetDefaultSkeleton();

        Mesh sourceMesh = null;
        SkinnedMeshRenderer sourceSMR = null;

        GameObject templateBody = SkeletonManager.GetTemplate(this.Skeleton, ClothingLOD.Medium);
        if (templateBody != null)
        {
            sourceSMR = templateBody.GetComponentInChildren<SkinnedMeshRenderer>();
            sourceMesh = sourceSMR.sharedMesh;
        }

        if (sourceMesh == null)
        {
            Debug.LogError("Unable to load skinned mesh for skeleton: " + this.Skeleton);
            return;
        }
    }

    /// <summary>
    /// Runs ConvertItemToSkinned once for each assigned LOD object, High, then Medium, then Low.
    /// When none is assigned, the whole object is converted as Medium.
    /// </summary>
    private void ConvertToSkinned(bool highQuality = false, bool relaxed = false)
    {
        SetDefaultSkeleton();

        //Sub object processing
        string path = "";

        //Main object
        bool hasLOD = false;
        // ExtraSettings and its LevelOfDetail must be non-null here; they are read without a
        // guard.
        if (ExtraSettings.LevelOfDetail.HighDetail != null)
        {
            ConvertItemToSkinned(highQuality, path, ClothingLOD.High, ExtraSettings.LevelOfDetail.HighDetail);
            hasLOD = true;
        }

        if (ExtraSettings.LevelOfDetail.MediumDetail != null)
        {
            ConvertItemToSkinned(highQuality, path, ClothingLOD.Medium, ExtraSettings.LevelOfDetail.MediumDetail);
            hasLOD = true;
        }

        if (ExtraSettings.LevelOfDetail.LowDetail != null)
        {
            ConvertItemToSkinned(highQuality, path, ClothingLOD.Low, ExtraSettings.LevelOfDetail.LowDetail);
            hasLOD = true;
        }

        // The fallback writes Medium data from this object itself.
        if (!hasLOD)
            ConvertItemToSkinned(highQuality, path, ClothingLOD.Medium, this.gameObject);
    }

    /// <param name="forcedHigh">Optional parameter to specify that High-LOD source is a particular mesh prefabricated</param>
    /// <param name="forcedMedium">Optional parameter to specify that Medium-LOD source is a particular mesh prefabricated</param>
    /// <param name="forcedLow">Optional parameter to specify that Low-LOD source is a particular mesh prefabricated</param>
    public void ConvertToSkinned(bool highQuality = false, bool relaxed = false, Mesh forcedHigh = null, Mesh forcedMedium = null, Mesh forcedLow = null)
    {
        SetDefaultSkeleton();

        //Sub object processing
        string path = "";

        //Main object
        bool hasLOD = false;
        // Each forced mesh goes only with its own LOD, so forcedHigh is ignored when no HighDetail
        // object is assigned.
        if (ExtraSettings.LevelOfDetail.HighDetail != null)
        {
            ConvertItemToSkinned(highQuality, path, ClothingLOD.High, ExtraSettings.LevelOfDetail.HighDetail, forcedHigh);
            hasLOD = true;
        }

        if (ExtraSettings.LevelOfDetail.MediumDetail != null)
        {
            ConvertItemToSkinned(highQuality, path, ClothingLOD.Medium, ExtraSettings.LevelOfDetail.MediumDetail, forcedMedium);
            hasLOD = true;
        }

        if (ExtraSettings.LevelOfDetail.LowDetail != null)
        {
            ConvertItemToSkinned(highQuality, path, ClothingLOD.Low, ExtraSettings.LevelOfDetail.LowDetail, forcedLow);
            hasLOD = true;
        }

        // With no LOD objects assigned, forcedMedium is still honoured for the whole-object
        // fallback.
        if (!hasLOD)
            ConvertItemToSkinned(highQuality, path, ClothingLOD.Medium, this.gameObject, forcedMedium);
    }

    /// <param name="forcedSourceMesh">Optional parameter. If provided, the mesh will be used as the mesh being converted.</param>
    private void ConvertItemToSkinned(bool highQuality, string path, ClothingLOD lod, GameObject g, Mesh forcedSourceMesh = null)
    {
        // The number in the name is the absolute count of whole seconds between a fixed reference
        // moment and now, so runs a second or more apart get different names.
        string outputPath = "Assets\\" + name + "_" + (long)Math.Abs((new DateTime(2016, 08, 01) - DateTime.Now).TotalSeconds) + ".asset";

        // Unity adjusts the path if an asset already exists there.
        outputPath = AssetDatabase.GenerateUniqueAssetPath(outputPath);

        if (File.Exists(outputPath))
        {
            // DisplayDialog returns true for "Overwrite", which deletes the existing asset and
            // reuses its path. The other button opens a save panel instead; cancelling it leaves
            // the path empty, and the check below then returns without converting.
            if (!EditorUtility.DisplayDialog("This file exists already", "The auto-generated mesh for this item exists already, do you want to overwrite it?", "Overwrite", "Save to new filename"))
            {
                path = EditorUtility.SaveFilePanelInProject("Save Skinned Mesh", name + ".asset", "asset", "Save skinned mesh, where?", "Assets/Artist Project/Avatar Art/Clothes/Sources/");
            }
            else
            {
                AssetDatabase.DeleteAsset(outputPath);
                path = outputPath;
            }
        }
        else
        {
            path = outputPath;
        }

        if (path == "")
            return;
        GameObject outputObject = null;
        SkinnedMeshRenderer sourceSMR = null;
        Mesh sourceMesh = null;

        // The template's first SkinnedMeshRenderer in its children supplies the body mesh and also
        // becomes the body object. Its transform and bones define the space and bone order of the
        // output.
        GameObject templateBody = SkeletonManager.GetTemplate(this.Skeleton, lod);
        if (templateBody != null)
        {
            sourceSMR = templateBody.GetComponentInChildren<SkinnedMeshRenderer>();
            sourceMesh = sourceSMR.sharedMesh;

            outputObject = sourceSMR.gameObject;
        }

        if (sourceMesh == null || outputObject == null)
        {
            Debug.LogError("Unable to load skinned mesh for skeleton: " + this.Skeleton);
            return;
        }

        // Bind poses are copied onto the output mesh later, so a template without them cannot
        // produce a usable skinned mesh.
        if (sourceMesh.bindposes.Length == 0)
        {
            Debug.LogError("Template is missing bind poses information.");
            return;
        }

        // The first MeshFilter found under the LOD object supplies the clothing; that filter's
        // object, not the LOD root, is the one whose renderer gets swapped.
        MeshFilter mf = g.GetComponentInChildren<MeshFilter>();

        // Defaults when no WeightSettings exist: typical core bones but core weighting off, pin
        // distance 0.05 to 0.2, no relaxation passes, and a neighbour factor of 0.9.
        bool useCoreBones = false;
        string[] coreBones = coreBonesTypical;
        var coreBoneSkinDistanceMin = 0.05f;
        var coreBoneSkinDistanceMax = 0.2f;
        var relaxationPasses = 0;
        var relaxFactor = 0.9f;
        if (ExtraSettings != null && ExtraSettings.WeightSettings != null)
        {
            var ws = ExtraSettings.WeightSettings;
            useCoreBones = ws.UseCoreBoneWeighting;
            // Any auto-rig type other than TypicalClothing selects the list without legs.
            coreBones = ws.AutoRigType == ClothingAutoWeightType.TypicalClothing ? coreBonesTypical : coreBonesDress;
            coreBoneSkinDistanceMin = ws.SkinDistanceMinimum;
            coreBoneSkinDistanceMax = ws.SkinDistanceMaximum;
            relaxationPasses = ws.RelaxationRounds;
            relaxFactor = ws.RelaxationFactor;
        }

        if (mf != null)
        {
            // A forced mesh replaces the filter's mesh as the source, but the filter's object is
            // still the one converted.
            var sourceClothingMesh = forcedSourceMesh != null ? forcedSourceMesh : mf.sharedMesh;
            g = mf.gameObject;
            ConvertToSkinnedInternal(highQuality, sourceClothingMesh, g, sourceMesh, outputObject, templateBody, path, useCoreBones, coreBones, coreBoneSkinDistanceMin, coreBoneSkinDistanceMax, relaxationPasses, relaxFactor);
        }
        else
        {
            // With no MeshFilter, conversion is possible only from a forced mesh, applied to the
            // LOD object itself.
            if (forcedSourceMesh == null)
            {
                Debug.LogError("Unable to find a mesh to convert in " + g.name);
                return;
            }
            ConvertToSkinnedInternal(highQuality, forcedSourceMesh, g, sourceMesh, outputObject, templateBody, path, useCoreBones, coreBones, coreBoneSkinDistanceMin, coreBoneSkinDistanceMax, relaxationPasses, relaxFactor);
        }
    }

    /// <summary>
    /// Computes one BoneWeight per clothing vertex from nearby template body vertices, optionally
    /// blends in the nearest core bone, and relaxes weights across triangles. It then moves the
    /// vertices into body space and saves the result as a new mesh asset on a SkinnedMeshRenderer.
    /// </summary>
    private void ConvertToSkinnedInternal(bool highQuality, Mesh unweightedClothingMesh, GameObject unweightedTarget, Mesh skeletonBodyMesh, GameObject body, GameObject template, string path, bool useCoreBones, string[] coreBones, float coreBoneSkinDistanceMin, float coreBoneSkinDistanceMax, int relaxationPasses, float relaxFactor)
    {
        Mesh m = unweightedClothingMesh;

        Vector3[] verts = m.vertices;
        Vector3[] bodyverts = skeletonBodyMesh.vertices;
        Vector3[] normals = m.normals;
        Vector3[] bodynormals = skeletonBodyMesh.normals;
        // Body bone weights index the body renderer's bones array. The output renderer uses that
        // same array, so indices can be copied across unchanged.
        BoneWeight[] bodybw = skeletonBodyMesh.boneWeights;

        BoneWeight[] bw = new BoneWeight[m.vertexCount];

        //Grab the transform information for the medium LOD model.
        //As this is the base model used to test all
        Transform [] skeletonBones = body.GetComponent<SkinnedMeshRenderer>().bones;

        // FindGameObject returns null for a name missing from the template and logs an error.
        GameObject[] coreBoneObjs = coreBones.Select(a => FindGameObject(skeletonBones, a)).ToArray();

        // Reused for every vertex and cleared before each use, to avoid allocating a dictionary
        // per vertex.
        Dictionary<int, float> vertToWeight = new Dictionary<int, float>(16);
        Dictionary<int, int> vertToCount = new Dictionary<int, int>(16);

        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Start();

        // Each clothing vertex scans every body vertex, so the cost grows with clothing count
        // times body count; the stopwatch logs the total time.
        for (int i = 0; i < m.vertexCount; i++)
        {
            vertToWeight.Clear();
            vertToCount.Clear();

            // The clothing vertex goes to world space through this object's transform, and each
            // body vertex through the body's transform, so both are compared in world space.
            Vector3 pos = transform.TransformPoint(verts[i]);

            //Find 4 closest verts
            var closestDist1 = float.MaxValue;
            var closestDist2 = float.MaxValue;
            var closestDist3 = float.MaxValue;
            var closestDist4 = float.MaxValue;

            int closestPoint1 = -1;
            int closestPoint2 = -1;
            int closestPoint3 = -1;
            int closestPoint4 = -1;

            var bodyVertCount = skeletonBodyMesh.vertexCount;
            for (int j = 0; j < bodyVertCount; j++)
            {
                Vector3 posBones = body.transform.TransformPoint(bodyverts[j]);
                float sqrDist = Vector3Utils.SqrDistance(pos, posBones);

                // When the body normal and the clothing normal point largely apart (dot product
                // below -0.2), 0.5 is added to the squared distance. A vertex 0.1 away then scores
                // 0.01 + 0.5 = 0.51 and drops down the ranking. This applies only while i is below
                // the body vertex count.
                if (i < bodyVertCount)
                {
                    var dot = Vector3.Dot(bodynormals[j], normals[i]);
                    if (dot < -0.2f)
                        sqrDist += 0.5f;
                }

                // Keeps the four smallest distances in sorted order. A closer candidate shifts the
                // slots below it down by one, and the old fourth is discarded.
                if (sqrDist < closestDist1)
                {
                    closestDist4 = closestDist3;
                    closestDist3 = closestDist2;
                    closestDist2 = closestDist1;
                    closestDist1 = sqrDist;

                    closestPoint4 = closestPoint3;
                    closestPoint3 = closestPoint2;
                    closestPoint2 = closestPoint1;
                    closestPoint1 = j;
                }
                else if (sqrDist < closestDist2)
                {
                    closestDist4 = closestDist3;
                    closestDist3 = closestDist2;
                    closestDist2 = sqrDist;

                    closestPoint4 = closestPoint3;
                    closestPoint3 = closestPoint2;
                    closestPoint2 = j;
                }
                else if (sqrDist < closestDist3)
                {
                    closestDist4 = closestDist3;
                    closestDist3 = sqrDist;

                    closestPoint4 = closestPoint3;
                    closestPoint3 = j;
                }
                else if (sqrDist < closestDist4)
                {
                    closestDist4 = sqrDist;

                    closestPoint4 = j;
                }
            }

            // Nearer vertices get larger weights. For example, squared distances 0.01, 0.02, 0.03
            // and 0.04 sum to 0.1 and give weights 0.9, 0.8, 0.7 and 0.6. These add up to 3, not
            // 1.
            var sum = closestDist1 + closestDist2 + closestDist3 + closestDist4;

            var weight1 = 1 - (closestDist1 / (sum));
            var weight2 = 1 - (closestDist2 / (sum));
            var weight3 = 1 - (closestDist3 / (sum));
            var weight4 = 1 - (closestDist4 / (sum));

            var cw1 = bodybw[closestPoint1];
            var cw2 = bodybw[closestPoint2];
            var cw3 = bodybw[closestPoint3];
            var cw4 = bodybw[closestPoint4];

            // Each of the sixteen bone index and weight pairs, scaled by its neighbour's weight,
            // goes to FillArray with vertToWeight. The dictionary is then ranked by value.
            App.ObjectSpawner.FillArray(vertToWeight, cw1.boneIndex0, cw1.weight0 * weight1);
            App.ObjectSpawner.FillArray(vertToWeight, cw1.boneIndex1, cw1.weight1 * weight1);
            App.ObjectSpawner.FillArray(vertToWeight, cw1.boneIndex2, cw1.weight2 * weight1);
            App.ObjectSpawner.FillArray(vertToWeight, cw1.boneIndex3, cw1.weight3 * weight1);
            App.ObjectSpawner.FillArray(vertToWeight, cw2.boneIndex0, cw2.weight0 * weight2);
            App.ObjectSpawner.FillArray(vertToWeight, cw2.boneIndex1, cw2.weight1 * weight2);
            App.ObjectSpawner.FillArray(vertToWeight, cw2.boneIndex2, cw2.weight2 * weight2);
            App.ObjectSpawner.FillArray(vertToWeight, cw2.boneIndex3, cw2.weight3 * weight2);
            App.ObjectSpawner.FillArray(vertToWeight, cw3.boneIndex0, cw3.weight0 * weight3);
            App.ObjectSpawner.FillArray(vertToWeight, cw3.boneIndex1, cw3.weight1 * weight3);
            App.ObjectSpawner.FillArray(vertToWeight, cw3.boneIndex2, cw3.weight2 * weight3);
            App.ObjectSpawner.FillArray(vertToWeight, cw3.boneIndex3, cw3.weight3 * weight3);
            App.ObjectSpawner.FillArray(vertToWeight, cw4.boneIndex0, cw4.weight0 * weight4);
            App.ObjectSpawner.FillArray(vertToWeight, cw4.boneIndex1, cw4.weight1 * weight4);
            App.ObjectSpawner.FillArray(vertToWeight, cw4.boneIndex2, cw4.weight2 * weight4);
            App.ObjectSpawner.FillArray(vertToWeight, cw4.boneIndex3, cw4.weight3 * weight4);

            // These stay at -1 and 0 unless core weighting finds a bone, and the low-quality blend
            // below only runs when both are set.
            var coreBoneId = -1;
            var coreDeformationIntensity = 0f;

            if (useCoreBones)
            {
                //Use the closest core bone at our distance to pin the clothing to the
                //skeleton; this prevents stretching and other nonsense

                var closestBone = coreBoneObjs.OrderBy(ac => (ac.transform.position - pos).sqrMagnitude).First();
                // The result is used as an index into skeletonBones; -1 is treated as not found.
                var closestBoneIndex = App.ObjectSpawner.FillArray<Transform>(skeletonBones, ac => ac == closestBone.transform);

                if (closestBoneIndex != -1)
                {
                    if (closestBoneIndex >= skeletonBones.Length)
                        throw new Exception("Core bone index is higher than total bone count?");

                    // Distance to the core bone is mapped onto the min-to-max range and clamped.
                    // With the defaults 0.05 and 0.2, a distance of 0.125 gives 0.5, anything up
                    // to 0.05 gives 0, and 0.2 or more gives 1.
                    var closestBoneDelta = Mathf.Clamp01(Mathf.InverseLerp(coreBoneSkinDistanceMin, coreBoneSkinDistanceMax, Vector3Utils.Distance(closestBone.transform.position, pos)));
                    coreBoneId = closestBoneIndex;
                    coreDeformationIntensity = closestBoneDelta;
                    // The core bone also gains delta squared times 10 in the blend. A delta of 0.5
                    // adds 2.5, which can outrank the neighbour weights.
                    App.ObjectSpawner.FillArray(vertToWeight, closestBoneIndex, closestBoneDelta * closestBoneDelta * 10f);
                }
                else
                {
                    Debug.LogError("Unable to find core bone " + closestBone.name + " in bone list!?");
                    // A missing core bone ends the whole conversion before any mesh is created.
                    return;
                }
            }

            var normalised = vertToWeight.OrderByDescending(a => a.Value).ToList();

            // Unused slots fall back to bone 0 with weight 0, which passes the range check below
            // and contributes nothing.
            KeyValuePair<int, float> kvp1 = new KeyValuePair<int, float>(0, 0), kvp2 = kvp1, kvp3 = kvp1, kvp4 = kvp1;

            if (normalised.Count > 0) kvp1 = normalised[0];
            if (normalised.Count > 1) kvp2 = normalised[1];
            if (normalised.Count > 2) kvp3 = normalised[2];
            if (normalised.Count > 3) kvp4 = normalised[3];

            BoneWeight res = new BoneWeight();
            res.boneIndex0 = kvp1.Key;
            res.weight0 = kvp1.Value;

            //Copy the 4 highest weights even if we're not using them.
            //so we can do some nice relaxation calculations even if fidelity is low.
            if (highQuality)
            {
                res.boneIndex1 = kvp2.Key;
                res.weight1 = kvp2.Value;
                res.boneIndex2 = kvp3.Key;
                res.weight2 = kvp3.Value;
                res.boneIndex3 = kvp4.Key;
                res.weight3 = kvp4.Value;
            }
            else
            {
                // In this mode the four-neighbour blend is discarded, and the result starts as an
                // exact copy of the nearest body vertex's weights.
                res = cw1;

                //Method: core bone.
                //We have three weighting groups
                //* Most extreme weightings:
                //  bone[0].weight[0], bone[0].weight[1], bone[0].weight[2]
                //* Least extreme
                //  nearest core bone
                if (useCoreBones && coreBoneId != -1 && coreDeformationIntensity > 0f)
                {
                    // Core mixing runs only when the vertex lies beyond the minimum pin distance
                    // from a core bone found in the skeleton.
                    vertToWeight.Clear();
                    App.ObjectSpawner.FillArray(vertToWeight, res.boneIndex0, res.weight0);
                    App.ObjectSpawner.FillArray(vertToWeight, res.boneIndex1, res.weight1);
                    App.ObjectSpawner.FillArray(vertToWeight, res.boneIndex2, res.weight2);
                    App.ObjectSpawner.FillArray(vertToWeight, res.boneIndex3, res.weight3);

                    //We base the output on Bone 0, but then combine it with the bone at this
                    //location using the closest.
                    var resultOrdered = vertToWeight.OrderByDescending(a => a.Value);

                    var boneBaseWeighted = resultOrdered.ElementAt(0);
                    var boneSecond = (resultOrdered.Count() > 1 ? resultOrdered.ElementAt(1) : new KeyValuePair<int, float>(0, 0));
                    var boneThird = (resultOrdered.Count() > 2 ? resultOrdered.ElementAt(2) : new KeyValuePair<int, float>(0, 0));

                    //We're going to pretend the top 3 bones roughly sum to 1.0 and ignore the rest.
                    var boneBaseSum = (boneBaseWeighted.Value + boneSecond.Value + boneThird.Value);

                    // The top three bones share whatever the core bone does not take. With
                    // intensity 0.5 and top weights 0.6, 0.3 and 0.1 (sum 1.0), they become 0.3,
                    // 0.15 and 0.05, and the core bone gets 0.5. A vertex at or past the maximum
                    // distance has all its weight on the core bone.
                    var freefordeformation = 1f - coreDeformationIntensity;

                    var boneBaseWeightedRemapped = (boneBaseWeighted.Value / boneBaseSum) * freefordeformation;
                    var boneSecondWeightedRemapped = (boneSecond.Value / boneBaseSum) * freefordeformation;
                    var boneThirdWeightedRemapped = (boneThird.Value / boneBaseSum) * freefordeformation;
                    var boneCoreWeightedRemapped = coreDeformationIntensity;

                    var boneBaseIndex = boneBaseWeighted.Key;
                    var boneSecondIndex = boneSecond.Key;
                    var boneThirdIndex = boneThird.Key;
                    var boneForthIndex = coreBoneId;

                    vertToWeight.Clear();
                    App.ObjectSpawner.FillArray(vertToWeight, boneBaseIndex, boneBaseWeightedRemapped);
                    App.ObjectSpawner.FillArray(vertToWeight, boneSecondIndex, boneSecondWeightedRemapped);
                    App.ObjectSpawner.FillArray(vertToWeight, boneThirdIndex, boneThirdWeightedRemapped);
                    App.ObjectSpawner.FillArray(vertToWeight, boneForthIndex, boneCoreWeightedRemapped);

                    // Re-ranking puts the largest of the four at slot 0, whether it is the core
                    // bone or a body bone.
                    resultOrdered = vertToWeight.OrderByDescending(a => a.Value);

                    var boneBaseFinal = resultOrdered.ElementAt(0);
                    var boneSecondFinal = (resultOrdered.Count() > 1 ? resultOrdered.ElementAt(1) : new KeyValuePair<int, float>(0, 0));
                    var boneThirdFinal = (resultOrdered.Count() > 2 ? resultOrdered.ElementAt(2) : new KeyValuePair<int, float>(0, 0));
                    var boneForthFinal = (resultOrdered.Count() > 3 ? resultOrdered.ElementAt(3) : new KeyValuePair<int, float>(0, 0));

                    res.boneIndex0 = boneBaseFinal.Key;
                    res.weight0 = boneBaseFinal.Value;
                    res.boneIndex1 = boneSecondFinal.Key;
                    res.weight1 = boneSecondFinal.Value;
                    res.boneIndex2 = boneThirdFinal.Key;
                    res.weight2 = boneThirdFinal.Value;
                    res.boneIndex3 = boneForthFinal.Key;
                    res.weight3 = boneForthFinal.Value;
                }
            }

            //Normalise on every mode but legacy.
            if (useCoreBones || highQuality)
            {
                // Vector4.Normalize scales to unit length, not to a sum of 1. For example, (0.5,
                // 0.5, 0, 0) becomes about (0.707, 0.707, 0, 0). The range check loop below then
                // divides by the sum, bringing it back to 0.5 and 0.5.
                var boneWeightsNormalise = new Vector4(res.weight0, res.weight1, res.weight2, res.weight3);
                boneWeightsNormalise.Normalize();
                res.weight0 = boneWeightsNormalise.x;
                res.weight1 = boneWeightsNormalise.y;
                res.weight2 = boneWeightsNormalise.z;
                res.weight3 = boneWeightsNormalise.w;
            }

            bw[i] = res;
        }

        sw.Stop();
        UnityEngine.Debug.Log("Mapping character blend weights took " + (((float)sw.ElapsedMilliseconds) / 1000f) + "s; used " + template.name + " original has " + skeletonBodyMesh.bindposes.Length + " bind poses.");

        // The saved mesh is a copy, so the source clothing mesh keeps its vertices and gains no
        // bone weights.
        Mesh targetMesh = UnityEngine.Object.Instantiate(m) as Mesh;

        //Transform the vertices to local space
        Vector3[] newnormals = targetMesh.normals;
        // Vertices and normals are re-expressed in the body renderer's local space, because the
        // output shares that renderer's bones and bind poses. The edited verts array is the one
        // written to the copy.
        for (int i = 0; i < m.vertexCount; i++)
        {
            verts[i] = body.transform.InverseTransformPoint(transform.TransformPoint(verts[i]));
            newnormals[i] = body.transform.InverseTransformDirection(transform.TransformDirection(newnormals[i]));
        }

        // Each pass blends every triangle corner's weights with its two neighbours' weights.
        if (relaxationPasses > 0)
        {
            int[] tris = targetMesh.triangles;

            for (int reps = 0; reps < relaxationPasses; reps++)
            {
                // Each pass reads only from bw and writes into a copy, so the order of triangles
                // within a pass does not change the weights they read.
                BoneWeight[] newBoneWeights = new BoneWeight[bw.Length];
                bw.CopyTo(newBoneWeights, 0);
                for (int i = 0; i < tris.Length; i += 3)
                {
                    BoneWeight p0 = bw[tris[i + 0]];
                    BoneWeight p1 = bw[tris[i + 1]];
                    BoneWeight p2 = bw[tris[i + 2]];

                    BoneWeight weights1 = new BoneWeight();
                    BoneWeight weights2 = new BoneWeight();
                    BoneWeight weights3 = new BoneWeight();

                    // A corner counts its own weights fully and its two neighbours' weights times
                    // this factor. Example with factor 0.9: corner bone 3 at 1.0 and both
                    // neighbours bone 5 at 1.0 give bone 5 1.8 and bone 3 1.0, which Normalise
                    // turns into about 0.643 and 0.357.
                    float reducedWeight = relaxFactor;

                    // First corner: its own weights at full strength, the other two corners
                    // reduced.
                    vertToWeight.Clear();
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex0, p0.weight0 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex1, p0.weight1 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex2, p0.weight2 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex3, p0.weight3 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex0, p1.weight0 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex1, p1.weight1 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex2, p1.weight2 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex3, p1.weight3 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex0, p2.weight0 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex1, p2.weight1 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex2, p2.weight2 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex3, p2.weight3 * reducedWeight);

                    var normalised = vertToWeight.OrderByDescending(a => a.Value);
                    var kvp1 = normalised.ElementAt(0);
                    var kvp2 = (normalised.Count() > 1 ? normalised.ElementAt(1) : new KeyValuePair<int, float>(0, 0));
                    var kvp3 = (normalised.Count() > 2 ? normalised.ElementAt(2) : new KeyValuePair<int, float>(0, 0));
                    var kvp4 = (normalised.Count() > 3 ? normalised.ElementAt(3) : new KeyValuePair<int, float>(0, 0));

                    weights1.boneIndex0 = kvp1.Key;
                    weights1.weight0 = kvp1.Value;
                    weights1.boneIndex1 = kvp2.Key;
                    weights1.weight1 = kvp2.Value;
                    weights1.boneIndex2 = kvp3.Key;
                    weights1.weight2 = kvp3.Value;
                    weights1.boneIndex3 = kvp4.Key;
                    weights1.weight3 = kvp4.Value;

                    // Second corner: same blend, with the second corner at full strength.
                    vertToWeight.Clear();
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex0, p0.weight0 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex1, p0.weight1 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex2, p0.weight2 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex3, p0.weight3 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex0, p1.weight0 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex1, p1.weight1 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex2, p1.weight2 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex3, p1.weight3 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex0, p2.weight0 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex1, p2.weight1 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex2, p2.weight2 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex3, p2.weight3 * reducedWeight);

                    normalised = vertToWeight.OrderByDescending(a => a.Value);
                    kvp1 = normalised.ElementAt(0);
                    kvp2 = (normalised.Count() > 1 ? normalised.ElementAt(1) : new KeyValuePair<int, float>(0, 0));
                    kvp3 = (normalised.Count() > 2 ? normalised.ElementAt(2) : new KeyValuePair<int, float>(0, 0));
                    kvp4 = (normalised.Count() > 3 ? normalised.ElementAt(3) : new KeyValuePair<int, float>(0, 0));

                    weights2.boneIndex0 = kvp1.Key;
                    weights2.weight0 = kvp1.Value;
                    weights2.boneIndex1 = kvp2.Key;
                    weights2.weight1 = kvp2.Value;
                    weights2.boneIndex2 = kvp3.Key;
                    weights2.weight2 = kvp3.Value;
                    weights2.boneIndex3 = kvp4.Key;
                    weights2.weight3 = kvp4.Value;

                    // Third corner: same blend, with the third corner at full strength.
                    vertToWeight.Clear();
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex0, p0.weight0 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex1, p0.weight1 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex2, p0.weight2 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p0.boneIndex3, p0.weight3 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex0, p1.weight0 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex1, p1.weight1 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex2, p1.weight2 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p1.boneIndex3, p1.weight3 * reducedWeight);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex0, p2.weight0 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex1, p2.weight1 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex2, p2.weight2 * 1f);
                    App.ObjectSpawner.FillArray(vertToWeight, p2.boneIndex3, p2.weight3 * 1f);

                    normalised = vertToWeight.OrderByDescending(a => a.Value);
                    kvp1 = normalised.ElementAt(0);
                    kvp2 = (normalised.Count() > 1 ? normalised.ElementAt(1) : new KeyValuePair<int, float>(0, 0));
                    kvp3 = (normalised.Count() > 2 ? normalised.ElementAt(2) : new KeyValuePair<int, float>(0, 0));
                    kvp4 = (normalised.Count() > 3 ? normalised.ElementAt(3) : new KeyValuePair<int, float>(0, 0));

                    weights3.boneIndex0 = kvp1.Key;
                    weights3.weight0 = kvp1.Value;
                    weights3.boneIndex1 = kvp2.Key;
                    weights3.weight1 = kvp2.Value;
                    weights3.boneIndex2 = kvp3.Key;
                    weights3.weight2 = kvp3.Value;
                    weights3.boneIndex3 = kvp4.Key;
                    weights3.weight3 = kvp4.Value;

                    // Only the top four bones of each blend survive; the rest are dropped before
                    // normalising.
                    Normalise(ref weights1);
                    Normalise(ref weights2);
                    Normalise(ref weights3);

                    // A vertex shared by several triangles keeps the result from the last triangle
                    // in index order that contains it.
                    newBoneWeights[tris[i + 0]] = weights1;
                    newBoneWeights[tris[i + 1]] = weights2;
                    newBoneWeights[tris[i + 2]] = weights3;
                }

                // The pass result becomes the input for the next pass.
                newBoneWeights.CopyTo(bw, 0);
            }
        }

        // Indices must lie from 0 up to the template bone count, because the output renderer uses
        // skeletonBones as its bones array. Throwing here stops the conversion before any
        // component is changed or asset written.
        var templateBoneCount = skeletonBones.Length;
        var indexValidityMin = 0;

        //Now that the weights are set up, run a final quick error range test to ensure
        //everything is in range. Saves us crashing later.
        for (int i = 0; i < bw.Length; i++)
        {
            var b0 = bw[i].boneIndex0;
            if (b0 < indexValidityMin || b0 >= templateBoneCount)
                throw new Exception("Range error on bone index; " + b0);

            var b1 = bw[i].boneIndex1;
            if (b1 < indexValidityMin || b1 >= templateBoneCount)
                throw new Exception("Range error on bone index; " + b1);

            var b2 = bw[i].boneIndex2;
            if (b2 < indexValidityMin || b2 >= templateBoneCount)
                throw new Exception("Range error on bone index; " + b2);

            var b3 = bw[i].boneIndex3;
            if (b3 < indexValidityMin || b3 >= templateBoneCount)
                throw new Exception("Range error on bone index; " + b3);

            var sum = bw[i].weight0 + bw[i].weight1 + bw[i].weight2 + bw[i].weight3;
            // Weights more than 0.001 away from summing to 1 are divided by their sum. For
            // example, 0.6 and 0.8 (sum 1.4) become about 0.429 and 0.571.
            if (Math.Abs(sum - 1f) > 0.001f)
            {
                bw[i].weight0 /= sum;
                bw[i].weight1 /= sum;
                bw[i].weight2 /= sum;
                bw[i].weight3 /= sum;
            }
        }

        // Bone weights and bind poses both follow the template body mesh, so the mesh deforms with
        // the same skeleton the template uses.
        targetMesh.boneWeights = bw;
        //Attach the bind poses from the source
        targetMesh.bindposes = skeletonBodyMesh.bindposes;

        //Apply vertex and normal changes
        targetMesh.vertices = verts;
        targetMesh.normals = newnormals;

        //Recalculate bounds.
        targetMesh.RecalculateBounds();

        //Nuke MeshRenderer & Filters, create SkinnedMeshRenderers for the Clothes Objects
        GameObject inputObject = unweightedTarget;

        Material[] gatheredMaterials = null;
        // Materials are captured from the MeshRenderer before it and its MeshFilter are destroyed;
        // a SkinnedMeshRenderer cannot share the object with them.
        if (inputObject.GetComponent<MeshRenderer>() != null)
        {
            gatheredMaterials = inputObject.GetComponent<MeshRenderer>().sharedMaterials;
            DestroyImmediate(inputObject.GetComponent<MeshRenderer>());
            DestroyImmediate(inputObject.GetComponent<MeshFilter>());
        }

        // An existing SkinnedMeshRenderer is reused rather than duplicated.
        SkinnedMeshRenderer smr = inputObject.GetComponent<SkinnedMeshRenderer>();
        if (smr == null)
            smr = inputObject.AddComponent<SkinnedMeshRenderer>();

        // The template's bones are assigned directly, so the clothing object's renderer points at
        // the template's transforms.
        smr.bones = skeletonBones;

        if (gatheredMaterials != null)
            smr.sharedMaterials = gatheredMaterials;

        smr.sharedMesh = targetMesh;

        UnityEngine.Debug.Log("Resulting object had " + smr.sharedMesh.bindposes.Length + " bind poses.");
        // The mesh asset is created only after the renderer already references it, at the path
        // chosen earlier.
        AssetDatabase.CreateAsset(targetMesh, path);

        Debug.Log("Saving auto-skin result into " + path, targetMesh);
    }

    /// <summary>
    /// Scales the weights of slots with a non-negative bone index so they sum to 1, leaving other
    /// slots unchanged. An all-zero set is left as it is, avoiding a division by zero.
    /// </summary>
    void Normalise(ref BoneWeight b)
    {
        var sum = (b.boneIndex0 >= 0 ? b.weight0 : 0) + (b.boneIndex1 >= 0 ? b.weight1 : 0) + (b.boneIndex2 >= 0 ? b.weight2 : 0) + (b.boneIndex3 >= 0 ? b.weight3 : 0);
        if (sum > 0)
        {
            if (b.boneIndex0 >= 0) b.weight0 /= sum;
            if (b.boneIndex1 >= 0) b.weight1 /= sum;
            if (b.boneIndex2 >= 0) b.weight2 /= sum;
            if (b.boneIndex3 >= 0) b.weight3 /= sum;
        }
    }

    #endregion
#region PREPARE
    /// <summary>
    /// Similar to Prepare() - but skips the final steps (datastorage etc).
    /// </summary>
    public bool SoftPrepare()
    {
        // Calculates occlusion and binding data without collecting colliders, stripping textures,
        // recording attachment offsets or setting HasPrepared.
        SetDefaultSkeleton();

        if (!CalculateOcclusionsAndBinding())
            return false;

        return true;
    }

    /// <summary>
    /// For skinned items, ensures LOD settings exist, then computes occlusion data and vertex
    /// lookups for every assigned LOD and returns false at the first failure. Non-skinned items
    /// succeed with no work done.
    /// </summary>
    private bool CalculateOcclusionsAndBinding()
    {
        if (Skinned)
        {
            if (ExtraSettings == null)
                ExtraSettings = new ClothingItemExtendedSettings();

            if (ExtraSettings.LevelOfDetail == null)
                ExtraSettings.LevelOfDetail = new ClothingMultiLOD();

            ClothingMultiLOD lod = ExtraSettings.LevelOfDetail;

            //CLEANUP!!
            if (lod.HighDetail == null && lod.MediumDetail == null && lod.LowDetail == null)
            {
                // All LODs are empty only on paths that have not run MigrateLOD yet, such as
                // SoftPrepare; Prepare migrates first. Stored occlusion is cleared, and entries
                // for all three LODs are made to exist before migration.
                InternalSettings.ClothingOcclusion = null;

                ClothingKeyData cmMedium = ClothingItemInternalSettings.FindOrCreate(ClothingLOD.Medium, this);
                ClothingKeyData cmLow = ClothingItemInternalSettings.FindOrCreate(ClothingLOD.Low, this);
                ClothingKeyData cmHigh = ClothingItemInternalSettings.FindOrCreate(ClothingLOD.High, this);

                if (!MigrateLOD(lod))
                    return false;
                // With tryCopyFirst set, existing bone data is copied into LOD entries that lack
                // it instead of being read from renderers again.
                if (!SetupSkeletonsForLOD(lod, true))
                    return false;
            }

            // Medium is processed first because the Low step below can copy Medium's results
            // instead of computing them.
            if (ExtraSettings.LevelOfDetail.MediumDetail != null)
            {
                if (!App.ThreadHelper.CalculateOcclusionData(this, ClothingLOD.Medium))
                    return false;

                if (!CalculateBindingData(ClothingLOD.Medium))
                    return false;
            }

            if (ExtraSettings.LevelOfDetail.HighDetail != null)
            {
                if (!App.ThreadHelper.CalculateOcclusionData(this, ClothingLOD.High))
                    return false;

                if (!CalculateBindingData(ClothingLOD.High))
                    return false;
            }

            if (ExtraSettings.LevelOfDetail.LowDetail != null)
            {
                // When Low and Medium are the same object, Medium's key data is copied into Low
                // instead of computing it again.
                if (ExtraSettings.LevelOfDetail.LowDetail == ExtraSettings.LevelOfDetail.MediumDetail)
                {
                    ClothingKeyData mediumKeyData = InternalSettings.FindOrCreate(ClothingLOD.Medium, this);
                    ClothingKeyData lowKeyData = InternalSettings.FindOrCreate(ClothingLOD.Low, this);
                    lowKeyData.CopyFrom(mediumKeyData);
                }
                else
                {
                    if (!App.ThreadHelper.CalculateOcclusionData(this, ClothingLOD.Low))
                        return false;

                    if (!CalculateBindingData(ClothingLOD.Low))
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Full build step for the item. It resolves the skeleton, checks settings, migrates LODs,
    /// computes missing occlusion, records bone names, colliders and attachment offsets, strips
    /// textures unless told to keep them, and checks naming. HasPrepared is set only when every
    /// step succeeds.
    /// </summary>
    public bool Prepare()
    {
        SetDefaultSkeleton();

        if (Skinned)
        {
            if (this.ClothingItemInternalSettings == null)
            {
                Debug.LogError("Error building clothing; internal Data is null.");
                return false;
            }
        }

        // A null array becomes an empty one, which the check below treats as not yet calculated. A
        // skinned item with no stored occlusion therefore always runs the calculation.
        if (Skinned && this.ClothingItemInternalSettings.DoNotEditOccludedVerticesData == null)
            this.ClothingItemInternalSettings.DoNotEditOccludedVerticesData = new bool[0];

        // Unlike CalculateOcclusionsAndBinding, Prepare never creates missing LOD settings; it
        // fails instead.
        if (ExtraSettings == null || ExtraSettings.LevelOfDetail == null)
        {
            Debug.LogError("Error building clothing; internal level of detail data is null.");
            return false;
        }

        ClothingMultiLOD lod = ExtraSettings.LevelOfDetail;

        if (!MigrateLOD(lod))
            return false;


        //Ensure we have occlusion data calculated
        if (Skinned && this.ClothingItemInternalSettings.DoNotEditOccludedVerticesData.Length == 0)
        {
            // Old occlusion results are cleared before they are recalculated.
            this.ClothingItemInternalSettings.ClothingOcclusion = null;
            if (!CalculateOcclusionsAndBinding())
                return false;

        }

        // With tryCopyFirst false, bone names are always read again from each LOD's renderer.
        if (!SetupSkeletonsForLOD(lod, false))
            return false;


        // Cloth colliders on the item are flattened into serialisable settings; an item without
        // Cloth stores an empty array.
        Cloth[] cloths = GetComponentsInChildren<Cloth>();
        if (cloths.Length > 0)
        {
            List<ClothingColliderSettings> colliders = new List<ClothingColliderSettings>();
            foreach (Cloth c in cloths)
            {
                CapsuleCollider[] capsuleColliders = c.capsuleColliders;
                ClothSphereColliderPair[] sphereColliders = c.sphereColliders;

                foreach (CapsuleCollider cc in capsuleColliders)
                {
                    // Each capsule stores its radius in the size's x and its height in y. Its
                    // rotation is in world space, while position and scale are local. The
                    // collider's transform must have a parent, whose name is stored as the bone.
                    colliders.Add(new ClothingColliderSettings()
                    {
                        BoneParent = cc.transform.parent.name,
                        ClothObjectName = c.name,

                        ColliderAxis = cc.direction,
                        ColliderCapsule = true,
                        ColliderOffset = cc.center,
                        ColliderSize = new Vector3(cc.radius, cc.height, 0),
                        ColliderSphere = false,

                        TransformRotation = cc.transform.rotation.eulerAngles,
                        TransformScale = cc.transform.localScale,
                        TransformPosition = cc.transform.localPosition
                    });
                }

                foreach (ClothSphereColliderPair scp in sphereColliders)
                {
                    // A sphere pair stores the first sphere's radius in x, with its parent's name
                    // as the bone.
                    ClothingColliderSettings ccs = (new ClothingColliderSettings()
                    {
                        BoneParent = scp.first.transform.parent.name,
                        ClothObjectName = c.name,

                        ColliderAxis = 0,
                        ColliderCapsule = false,
                        ColliderOffset = scp.first.center,
                        ColliderSize = new Vector3(scp.first.radius, 0, 0),
                        ColliderSphere = true,

                        TransformRotation = scp.first.transform.rotation.eulerAngles,
                        TransformScale = scp.first.transform.localScale,
                        TransformPosition = scp.first.transform.localPosition
                    });

                    // The optional second sphere is stored as a child entry named after the cloth
                    // with " child" appended.
                    if (scp.second != null)
                    {
                        //Simple support for second sphere collider.
                        ccs.Child = (new ClothingColliderChildSettings()
                        {
                            BoneParent = scp.second.transform.parent.name,
                            ClothObjectName = c.name + " child",

                            ColliderAxis = 0,
                            ColliderCapsule = false,
                            ColliderOffset = scp.second.center,
                            ColliderSize = new Vector3(scp.second.radius, 0, 0),
                            ColliderSphere = true,

                            TransformRotation = scp.second.transform.rotation.eulerAngles,
                            TransformScale = scp.second.transform.localScale,
                            TransformPosition = scp.second.transform.localPosition
                        });
                    }

                    colliders.Add(ccs);
                }
            }

            this.InternalSettings.DoNotEditClothColliders = colliders.ToArray();
        }
        else
        {
            InternalSettings.DoNotEditClothColliders = new ClothingColliderSettings[0];
        }

        //Complete; do any last minute tweaks.
        SkinnedMeshRenderer[] outputs = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer s in outputs)
        {
            Material[] materials = s.sharedMaterials;
            // Multiple materials only produce a warning; preparation continues.
            if (materials.Length > 1)
            {
                Debug.LogWarning("Skinned Mesh Renderer has multiple materials. Clothes should have exactly one material");
            }

            //Only enable suppression of material textures for clothing requesting it.
            if (!KeepMaterialsAlways)
            {
                foreach (Material m in materials)
                    m.mainTexture = null;
            }
        }

        //Special; if this clothing is parented to a child-skeleton, specify the bone path.
        if (ExtraSettings != null && ExtraSettings.Skeleton != null && ExtraSettings.Skeleton.RootTemplate != null)
        {
            // Items on a child skeleton use the bone path "Root"; an AttachToThisBone set below
            // overrides it.
            this.ClothingItemInternalSettings.DoNotEditBonePath = "Root";
        }

        //Special; if this clothing is using attach-point mode, attach here.
        if (AttachToThisBone != null)
        {
            string boneName = AttachToThisBone.name;
            this.ClothingItemInternalSettings.DoNotEditBonePath = boneName;
            // Parenting keeps the world pose, so the local position, rotation and scale read next
            // are the item's current placement relative to the bone. The item is unparented again
            // afterwards.
            transform.parent = AttachToThisBone;
            this.ClothingItemInternalSettings.DoNotEditOffsetPosition = transform.localPosition;
            this.ClothingItemInternalSettings.DoNotEditOffsetRotation = transform.localRotation;
            this.ClothingItemInternalSettings.DoNotEditOffsetScale = transform.localScale;
            transform.parent = null;

            // Clearing the field means a later Prepare keeps the recorded bone path and offsets
            // without recomputing them.
            AttachToThisBone = null;
        }

        if (Attachment)
        {
            // An attachment needs a bone path from this run or an earlier one.
            if (string.IsNullOrEmpty(this.ClothingItemInternalSettings.DoNotEditBonePath))
            {
                Debug.LogWarning("Attachment type object - but missing BonePath - pick which bone this should attach to in the AttachToThisBone property");
                return false;
            }
        }

        // The Unity default object name is rejected along with an empty one.
        if (string.IsNullOrEmpty(this.transform.name) || this.transform.name == "GameObject")
        {
            Debug.LogWarning("You need to give this object a distinct name other than GameObject");
            return false;
        }

        this.ClothingItemInternalSettings.HasPrepared = true;
        return true;

    }

    /// <summary>
    /// For skinned items with no LOD objects, assigns this object to both Medium and High, leaving
    /// Low empty. If any LOD is set, Medium must be one of them.
    /// </summary>
    bool MigrateLOD(ClothingMultiLOD lod)
    {
        //Migration
        if (Skinned)
        {
            if (lod.MediumDetail == null && lod.LowDetail == null && lod.HighDetail == null)
            {
                lod.MediumDetail = gameObject;
                lod.HighDetail = gameObject;
            }
            else
            {
                if (lod.MediumDetail == null)
                {
                    Debug.LogError("LOD: High detail or low detail was specified, but not medium detail");
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True for a non-null, non-empty array of bone names.
    /// </summary>
    bool BoneTransformsOK(string[] array)
    {
        return array != null && array.Length > 0;
    }

    /// <summary>
    /// Fills each assigned LOD entry's BoneTransformIDs. It either copies the item-wide
    /// DoNotEditBoneData into entries that lack names, or reads the names from each LOD's renderer.
    /// </summary>
    bool SetupSkeletonsForLOD(ClothingMultiLOD lod, bool tryCopyFirst)
    {
        //Store skeleton for the item. (or copy except for high mode)
        if (Skinned)
        {
            // Copying applies only when item-wide bone data exists; existing per-LOD names are
            // never overwritten here.
            if (tryCopyFirst && InternalSettings.DoNotEditBoneData != null && InternalSettings.DoNotEditBoneData.Length > 0)
            {
                if (lod.MediumDetail != null)
                {
                    if (!BoneTransformsOK(ClothingItemInternalSettings.FindOrCreate(ClothingLOD.Medium, this).BoneTransformIDs))
                        ClothingItemInternalSettings.FindOrCreate(ClothingLOD.Medium, this).BoneTransformIDs = InternalSettings.DoNotEditBoneData;
                }
                if (lod.HighDetail != null)
                {
                    if (!BoneTransformsOK(ClothingItemInternalSettings.FindOrCreate(ClothingLOD.High, this).BoneTransformIDs))
                        ClothingItemInternalSettings.FindOrCreate(ClothingLOD.High, this).BoneTransformIDs = InternalSettings.DoNotEditBoneData;
                }
                if (lod.LowDetail != null)
                {
                    if (!BoneTransformsOK(ClothingItemInternalSettings.FindOrCreate(ClothingLOD.Low, this).BoneTransformIDs))
                        ClothingItemInternalSettings.FindOrCreate(ClothingLOD.Low, this).BoneTransformIDs = InternalSettings.DoNotEditBoneData;
                }
            }
            else
            {
                if (lod.MediumDetail != null)
                {
                    SkinnedMeshRenderer smr = lod.MediumDetail.GetComponentInChildren<SkinnedMeshRenderer>();

                    // The out argument writes straight into that LOD entry's field, so a failed
                    // setup leaves it null.
                    if (!SetupSkinnedMeshRenderer(smr, out ClothingItemInternalSettings.FindOrCreate(ClothingLOD.Medium, this).BoneTransformIDs))
                        return false;
                }

                if (lod.HighDetail != null)
                {
                    SkinnedMeshRenderer smr = lod.HighDetail.GetComponentInChildren<SkinnedMeshRenderer>();

                    if (!SetupSkinnedMeshRenderer(smr, out ClothingItemInternalSettings.FindOrCreate(ClothingLOD.High, this).BoneTransformIDs))
                        return false;
                }

                if (lod.LowDetail != null)
                {
                    SkinnedMeshRenderer smr = lod.LowDetail.GetComponentInChildren<SkinnedMeshRenderer>();

                    if (!SetupSkinnedMeshRenderer(smr, out ClothingItemInternalSettings.FindOrCreate(ClothingLOD.Low, this).BoneTransformIDs))
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Records the renderer's bone names in order and removes an Animation component from this
    /// object. It fails on a missing renderer, missing or null bones, or missing internal settings.
    /// </summary>
    bool SetupSkinnedMeshRenderer(SkinnedMeshRenderer smr, out string[] boneData)
    {
        if (smr == null)
        {
            Debug.LogWarning("Warning; clothing item lacks SkinnedMeshRenderer " + this.name);
            boneData = null;
            return false;
        }

        // Each bone is logged by name, or as null by index, to show which one broke the check.
        if (smr.bones == null || smr.bones.Any(a  => a == null) || this.ClothingItemInternalSettings == null)
        {
            Debug.LogWarning("Warning; clothing item has issues. " + this.name + (smr.bones != null ? "" + smr.bones.Length : "smr.bones == null"));

            for (int i = 0; smr.bones != null && i < smr.bones.Length; i++)
                Debug.LogWarning("Prepare: " + (smr.bones[i] == null ? i + " bone is null" : smr.bones[i].name));

            boneData = null;
            return false;
        }

        // Order matters: each name's position matches the bone index used in the mesh's bone
        // weights.
        boneData = smr.bones.Select(a => a.name).ToArray();

        //When running on a 3DSMax source asset; there is an 'animation' component that is not
        //removed properly on import. This causes undesired behaviour at run-time; as the animation object forcibly
        //sets the bone transforms, which interferes with the 'normal' operation.
        if (GetComponent<Animation>() != null)
            DestroyImmediate(GetComponent<Animation>());

        return true;
    }

    public string PrepareSQL()
    {
        return "";
    }

    /// <summary>
    /// Sets Skeleton only while it is zero or below and Gender is known: Male gives 1 and any other
    /// known gender gives 2. An explicit Skeleton is never changed.
    /// </summary>
    private void SetDefaultSkeleton()
    {
        if (this.Skeleton <= 0)
        {
            if (this.Gender != Gender.Unknown)
            {
                this.Skeleton = (this.Gender == Gender.Male ? 1 : 2);
            }
        }
    }

    /// <summary>
    /// Returns the first bone whose name matches exactly, or null after logging an error.
    /// </summary>
    private static GameObject FindGameObject(Transform[] bones, string boneName)
    {
        foreach (Transform t in bones)
        {
            if (t.name == boneName)
                return t.gameObject;
        }

        Debug.LogError("Unable to find bone " + boneName + " in template!");
        return null;
    }
    #endregion
}
