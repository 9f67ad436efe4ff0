/*
 * Component holding a pattern variant of a clothing item: the parent item's ID, replacement
 * textures, customisation slots and a shader path, with a check that the pattern is usable.
 */
using UnityEngine;

[AddComponentMenu("")]
public class ClothingExtraPatternBaseInternal : MonoBehaviour
{
    #region Variables
    [Header("Parent Clothing Item")]
    public int ItemID;
    [Header("Textures")]
    public Texture2D Diffuse;
    public Texture2D SpecularOrMetallic;
    public Texture2D NormalMap;
    public Texture2D HeightMap;
    public Texture2D Occlusion;
    public Texture2D Emission;
    public Texture2D DetailMask;
    public ClothingSlotsType CustomisationSlots;
    [Header("Shaders")]
    public string ShaderPath;
    #endregion

    #region Methods
    /// <summary>
    /// Passes only if at least one texture or a non-empty shader path is set and ItemID is nonzero.
    /// The features check runs first, so a pattern missing both reports only that error; on success
    /// errors is the empty string.
    /// </summary>
    public bool Validate(out string errors)
    {
        // The nested ifs reach the error only when every texture is null and ShaderPath is null or
        // empty.
        if (Diffuse == null)
            if (SpecularOrMetallic == null)
                if (NormalMap == null)
                    if (HeightMap == null)
                        if (Occlusion == null)
                            if (Emission == null)
                                if (DetailMask == null)
                                    if (string.IsNullOrEmpty(ShaderPath))
                    {
                        errors = "Missing any distinguishing features";
                        return false;
                    }

        if (ItemID == 0)
        {
            errors = "Missing item ID";
            return false;
        }

        errors = "";
        return true;
    }
    #endregion
}
