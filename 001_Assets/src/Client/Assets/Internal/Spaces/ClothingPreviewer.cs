/*
 * Previews a clothing item on a statue placed on the same GameObject. Awake finds or adds the
 * statue, sets its level of detail and gender and waits for its OnLoad event. On load a
 * placeholder item built from the clothing asset is added to the statue's avatar. When that
 * attaches, any pattern textures replace those on the item's main material.
 */
using UnityEngine;

class ClothingPreviewer : MonoBehaviour
{
    /// <summary>
    /// Set on the first OnLoad, so the item is added to the avatar only once even if the event
    /// fires again.
    /// </summary>
    bool _loaded = false;
    ClothingItemSettingsBaseInternal _cis;

    StatueBaseInternal _statue;

    public ClothingItemSettingsBaseInternal ClothingItem;

    [Comment("When using Patterns make sure to also include the original item in the slot above.", 40)]
    public ClothingExtraPatternBaseInternal Pattern;

    public ClothingLOD DetailLevel = ClothingLOD.Medium;

    /// <summary>
    /// ClothingItem must be assigned before Awake, since its skeleton is read here and it is cached
    /// in _cis; later changes are not seen. Any skeleton gender other than Male gives a female
    /// statue.
    /// </summary>
    public void Awake()
    {
        var cis = ClothingItem;
        _cis = cis;

        var go = gameObject;

        var statue = go.GetComponent<StatueBaseInternal>();

        if (statue == null)
        {
            statue = go.AddComponent<StatueBaseInternal>();
        }

        _statue = statue;

        _statue.LodLevel = DetailLevel;

        statue.Gender = SkeletonManager.GetSkeleton(cis.Skeleton).Gender == Gender.Male ? StatueGender.Male : StatueGender.Female;
        statue.WaitToOptimise = true;

        statue.OnLoad += StatueLoad;
    }

    void StatueLoad()
    {
        if (_loaded)
            return;

        _loaded = true;

        var avatar = _statue.Avatar;
        var cis = _cis;

        // Only the asset's layer, name, skeleton and slots come from the clothing item; the other
        // fields are fixed values.
        avatar.ManuallyAddItem(new PlayerClothesItem()
        {
            Appearance = new ClothesCustomisationData(),
            BoneName = "",
            Category = "Test/Test",
            ItemID = 1,
            PlayerItemID = 2,
            Layer = cis.Layer,
            Name = cis.name,
            PrefabURL = "",
            Skeleton = cis.Skeleton,
            Slots = ClothingSlot.ConvertToValidClothingSlots(cis.Slots)
        }, ClothingLoad, "", null, false, true, cis.gameObject);
    }

    /// <summary>
    /// Refreshes cloth from the avatar's sliders. Then, when a pattern is set and the load gave a
    /// main material, each non-null pattern texture goes into its shader property if the material
    /// has it.
    /// </summary>
    void ClothingLoad(AvatarLoaderBaseInternal.AttachObjectResult obj)
    {
        _statue.Avatar.UpdateClothWithSliders();

        if (obj.MainMaterial != null && Pattern != null)
        {
            var a = obj.MainMaterial;

            // Only the first of the three specular or metallic properties the material has gets
            // the texture; a material with both _SpecGlossMap and _MetallicGlossMap gets it in
            // _SpecGlossMap only.
            if (a.HasProperty("_SpecTex") && Pattern.SpecularOrMetallic != null)
                a.SetTexture("_SpecTex", Pattern.SpecularOrMetallic);
            else if (a.HasProperty("_SpecGlossMap") && Pattern.SpecularOrMetallic != null)
                a.SetTexture("_SpecGlossMap", Pattern.SpecularOrMetallic);
            else if (a.HasProperty("_MetallicGlossMap") && Pattern.SpecularOrMetallic != null)
                a.SetTexture("_MetallicGlossMap", Pattern.SpecularOrMetallic);

            if (Pattern.NormalMap != null)
                if (a.HasProperty("_BumpMap"))
                    a.SetTexture("_BumpMap", Pattern.NormalMap);

            if (Pattern.HeightMap != null)
                if (a.HasProperty("_ParallaxMap"))
                    a.SetTexture("_ParallaxMap", Pattern.HeightMap);

            if (Pattern.Occlusion != null)
                if (a.HasProperty("_OcclusionMap"))
                    a.SetTexture("_OcclusionMap", Pattern.Occlusion);

            if (Pattern.Emission != null)
                if (a.HasProperty("_EmissionMap"))
                    a.SetTexture("_EmissionMap", Pattern.Emission);

            if (Pattern.DetailMask != null)
                if (a.HasProperty("_DetailMask"))
                    a.SetTexture("_DetailMask", Pattern.DetailMask);

            if (Pattern.Diffuse != null)
                if (a.HasProperty("_MainTex"))
                    a.SetTexture("_MainTex", Pattern.Diffuse);
        }
    }
}
