using System;
using UnityEngine;

[Serializable]
public class DebugBoneMap
{
    public string Name;
    public int Index;
    public Transform MappedTo;
}

public class ClothingDebugBones : MonoBehaviour
{
    public DebugBoneMap[] BoneMap;
}
