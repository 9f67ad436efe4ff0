/*
 * Serializable occlusion data for one clothing level of detail, keyed by LOD and skeleton ID with
 * a version number. CopyFrom assigns version, skeleton and every data field, arrays by reference,
 * but leaves LOD unchanged, so the target keeps its own level.
 */
using System;
using UnityEngine;

[Serializable]
public class ClothingKeyData
{
    public int Version = 1;

    public int SkeletonID;
    public ClothingLOD LOD;

    public GameObject Root;

    public MeshLookupResult[] VertexMaps;
    public bool[] OccludedVerticesData;
    public bool[] PartialVerticesData;
    public string[] BoneTransformIDs;

    public void CopyFrom(ClothingKeyData other)
    {
        //Key
        Version = other.Version;
        SkeletonID = other.SkeletonID;

        //Data
        Root = other.Root;
        VertexMaps = other.VertexMaps;
        OccludedVerticesData = other.OccludedVerticesData;
        PartialVerticesData = other.PartialVerticesData;
        BoneTransformIDs = other.BoneTransformIDs;
    }
}
