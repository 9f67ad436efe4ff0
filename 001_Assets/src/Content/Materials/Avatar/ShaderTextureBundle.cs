/*
 * Pairs shader property names with texture URLs, grouped in a jagged array on an asset.
 */
using UnityEngine;
using System;

[Serializable]
public class ShaderSetData
{
    public string PropertyName;
    public string TextureURL;
}

[Serializable]
public class ShaderTexturesBundle : ScriptableObject
{
    public ShaderSetData[][] Data;
}
