/*
 * Component holding an inspector-editable array that pairs each bone's name and index with a
 * transform.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugBoneMap
{
    public string OriginalName;
    public int index;
    public Transform orgTransform;
}

public class ClothingDebugBones : MonoBehaviour
{
    public DebugBoneMap[] BoneMap;
}
