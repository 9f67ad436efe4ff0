using System;
using UnityEngine;

// An extended group of settings for clothing items - these are reserved for more
// 'advanced' setups, rather than being stuff you'd deal with regularly.
[Serializable]
public class ClothingItemExtendedSettings
{
	// A texture layer for tattoos.
	public ClothingSkinLayer TattooLayer;

	// Skeletal settings.
	public ClothingItemSkeletonSettings Skeleton;

	// Avatar shape presets from the viewer.
	public ClothingShapeData Shape;

	// Automatic weighting settings.
	public ClothingAutoWeightSettings WeightSettings;

	// Fitting settings.
	public ClothingItemFitSettings Fitting;

	// Externally generated levels of detail.
	public ClothingMultiLOD LevelOfDetail;

	// Animation settings for the avatar.
	public ClothingItemAnimationSettings Animations;

	// Used for fixing avatars into heels.
	public ClothingItemHeelSettings Heel;

	// Pack for customising this item.
	public ClothingCustomisation CustomisationPack;
}

// These settings are for manually-rigged items.
[Serializable]
public class ClothingItemSkeletonSettings
{
	// Prefab with the skeleton.
	[Header("Referenced Prefab")]
	public GameObject RootTemplate;
}

// Animation settings for the avatar.
[Serializable]
public class ClothingItemAnimationSettings
{
	// Animator controller.
	public RuntimeAnimatorController Controller;

	// These should correspond with /input/ properties in your controller.
	[Header("Property Names")]
	[Comment("These should correspond with input properties in your controller", 40f, false)]
	public string MagnitudeProperty;

	public string AngleProperty;
	public string FlyVerticalProperty;
	public string FloorAngleProperty;
	public string IsFallingProperty;
	public string IsJumpProperty;
	public string IsFlyingProperty;
	public string IsCrouchProperty;
}

// Heel fixer settings - used to adjust avatars in high heels.
[Serializable]
public class ClothingItemHeelSettings
{
	// Toggle
	public bool UseHeelSettings = false;

	// Heel height
	[Header("Morph Targets")]
	public float HeelAmount;

	// Extra float attribute that moves the target - morph needs to be made separately.
	public float ArchOffset;

	// Height offset.
	[Header("Avatar Center of Mass")]
	public float HeightOffset;
}
