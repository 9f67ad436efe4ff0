/*
 * Serializable fitting options for a clothing item: three fitting modes, a fit direction, a
 * bagginess level and the tags it is compatible with.
 */
using System;
using UnityEngine;

[Serializable]
public class ClothingItemFitSettings
{
    [Header("Deletion and Tucking")]

    public ClothingFittingMode SurfaceMode;

    public ClothingFittingMode BelowMode;

    public ClothingFittingMode SkinMode;

    [Header("Fitting")]

    public ClothingFittingDirection Direction;

    public ClothingFittingBagginess Bagginess;

    [Header("Tags")]

    public string[] CompatibleTags;
}
