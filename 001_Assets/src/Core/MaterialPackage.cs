/*
 * Lists named materials on a component, each tagged with a RoomMaterialType and optionally a
 * preview texture.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;


[Serializable]
public class MaterialPackageItem
{
    public string Name;
    public Material Material;
    public RoomMaterialType Type;

    [Header("Optional Fields")]
    public Texture2D Preview;
}

public class MaterialPackageBaseInternal : MonoBehaviour
{
    public MaterialPackageItem[] Materials;
}
