/*
 * Serializable data holders for a clothing item's settings: externally made detail levels, tint
 * texture layers, decal sprites, pasted shape text, weighting options and a skin texture layer.
 * These classes have fields only and no methods. ClothingCustomisation is a ScriptableObject, so
 * it is stored as its own asset that bundles arrays of the layer and decal classes.
 */
using UnityEngine;

/// <summary>
/// For externally generated LOD.
/// </summary>
[System.Serializable]
public class ClothingMultiLOD
{
	public GameObject HighDetail;
	public GameObject MediumDetail;
	public GameObject LowDetail;
}

/// <summary>
/// Layers comprising the tint of an item.
/// </summary>
[System.Serializable]
public class ClothingCustomisationLayer
{
	public ClothingCustomisationLayerType Type;
	public Texture2D Texture;
}

/// <summary>
/// Decal layers comprising the markings on an item.
/// </summary>
[System.Serializable]
public class ClothingCustomisationDecal
{
	public ClothingCustomisationLayerType Type;
	public Sprite Decal;
}

/// <summary>
/// Serialisable container for storing a 'shape template' file imported from the viewer.
/// </summary>
[System.Serializable]
public class ClothingShapeData
{
	[Comment("Paste this from your viewer to include a shape preset in your clothing item.", 40f, false)]
	[TextArea(15, 15)]
	public string ShapeData;
}

[System.Serializable]
public class ClothingAutoWeightSettings
{
	[Header("Manual Weighting")]
	[Tooltip("Sometimes when importing a manually weighted model, the Y and Z rotations will be flipped around. If your item does not behave properly with body shape resizing when using manual weighting, tick this box and click Re-Prepare again.")]
	public bool FlipYandZ = false;
	[Header("Automatic Weighting")]
	public ClothingAutoWeightMode AutoRigAlgorithm;
	[Header("Core Bone Weighting")]
	public bool UseCoreBoneWeighting;
	public ClothingAutoWeightType AutoRigType;
	[Header("Weighting Blur")]
	public int RelaxationRounds = 0;
	public float SkinDistanceMinimum = 0.05f;
	public float SkinDistanceMaximum = 0.2f;
	/// <summary>
	/// The Range attribute limits the Inspector slider to 0.01 through 1, and the default of 0.9
	/// lies inside that range.
	/// </summary>
	[Range(0.01f, 1f)]
	public float RelaxationFactor = 0.9f;
}

[System.Serializable]
public class ClothingSkinLayer
{
	/// <summary>
	/// A new skin layer starts disabled, and its tint starts as white.
	/// </summary>
	public bool Enabled = false;
	public ClothingSkinLayerType Type;
	public TextureBlendMode Blend;
	public ClothingSkinLayerMaskMode MaskMode;
	public Texture2D Albedo;
	public Texture2D MetalSmoothness;
	public Texture2D Normal;
	public Color DefaultTint = Color.white;
}

[System.Serializable]
public class ClothingCustomisation : ScriptableObject
{
	public ClothingCustomisationLayer[] Layers;
	public ClothingCustomisationDecal[] Decals;
}
