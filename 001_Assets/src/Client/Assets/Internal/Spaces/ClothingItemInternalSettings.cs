/*
 * Serialized data prepared for a clothing item: an attach bone path with an offset, vertex
 * occlusion flags, bone names, vertex maps and cloth colliders. FindOrCreate builds
 * per-level-of-detail occlusion entries from this data when first asked.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ClothingItemInternalSettings
{
    public string DoNotEditBonePath;
    public Vector3 DoNotEditOffsetPosition;
    public Quaternion DoNotEditOffsetRotation;
    public Vector3 DoNotEditOffsetScale;

    public bool[] DoNotEditOccludedVerticesData;
    public bool[] DoNotEditPartialVerticesData;
    public string[] DoNotEditBoneData;

    public bool HasPrepared;

    public MeshLookupResult[] DoNotEditVertexMaps;

    public ClothingColliderSettings[] DoNotEditClothColliders;

    public ClothingKeyData[] ClothingOcclusion;

    /// <summary>
    /// Returns the first entry whose LOD matches detail, otherwise builds, appends and returns one,
    /// so a later call with the same detail finds it. A null array is first replaced by an empty
    /// one.
    /// </summary>
    public ClothingKeyData FindOrCreate(ClothingLOD detail, ClothingItemSettingsBaseInternal cisbi)
    {
        if (ClothingOcclusion == null)
            ClothingOcclusion = new ClothingKeyData[0];

        var found = ClothingOcclusion.FirstOrDefault(a => a.LOD == detail);

        if (found != null)
            return found;

        // Arrays have a fixed size, so the entry is appended through a list and the field gets a
        // new array.
        List<ClothingKeyData> tempList = new List<ClothingKeyData>(ClothingOcclusion);

        ClothingKeyData newItem = new ClothingKeyData() { LOD = detail };

        switch (detail)
        {
            case ClothingLOD.High:
                newItem.Root = cisbi.ExtraSettings.LevelOfDetail.HighDetail;
                break;
            case ClothingLOD.Medium:
                newItem.Root = cisbi.ExtraSettings.LevelOfDetail.MediumDetail;
                break;
            case ClothingLOD.Low:
                newItem.Root = cisbi.ExtraSettings.LevelOfDetail.LowDetail;
                break;
        }

        // If the item's level-of-detail object is null, or detail is none of the three handled
        // values, Root falls back to the item's own GameObject.
        if (newItem.Root == null)
            newItem.Root = cisbi.gameObject;

        // Only a Medium entry takes the vertex maps and occlusion flags, and only when there is at
        // least one map; other levels leave them null.
        if (detail == ClothingLOD.Medium)
            if (DoNotEditVertexMaps != null)
                if (DoNotEditVertexMaps.Length > 0)
                {
                    newItem.VertexMaps = DoNotEditVertexMaps;
                    newItem.OccludedVerticesData = DoNotEditOccludedVerticesData;
                    newItem.PartialVerticesData = DoNotEditPartialVerticesData;

                }

        newItem.BoneTransformIDs = DoNotEditBoneData;

        tempList.Add(newItem);
        ClothingOcclusion = tempList.ToArray();
        return newItem;
    }
}
