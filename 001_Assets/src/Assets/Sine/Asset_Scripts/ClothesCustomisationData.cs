/*
 * Serializable clothing customisation holding colour slots, a decal ID and texture map paths,
 * which can be copied or filled from a GameItemPattern.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ClothesCustomisationData
{
    [XmlArray("Colors")]
    [XmlArrayItem("Color")]
    public Color[] Colors;
    public int DecalID;
    public string TexturePath;
    public string SpecPath;
    public string NormalPath;
    public string HeightMapPath;
    public string OcclusionPath;
    public string EmissionPath;
    public string DetailMaskPath;

    public ClothesCustomisationData Copy()
    {
        // MemberwiseClone shares the Colors array, so it is cloned below to keep colour edits on
        // the copy from changing the original.
        ClothesCustomisationData copy = (ClothesCustomisationData)this.MemberwiseClone();
        if (this.Colors != null)
        {
            copy.Colors = (Color[])this.Colors.Clone();
        }
        return copy;
    }

    public void CopyFromPattern(GameItemPattern pattern)
    {
        TexturePath = pattern.TextureURL;
        SpecPath = pattern.Spec;
        NormalPath = pattern.Normal;
        HeightMapPath = pattern.HeightMap;
        OcclusionPath = pattern.Occlusion;
        EmissionPath = pattern.Emission;
        DetailMaskPath = pattern.DetailMask;
        // Any positive ColourSlots yields exactly three colours (white, black, mid grey), so a
        // count of 5 still gives three; zero or less gives an empty array.
        this.Colors = pattern.ColourSlots > 0 ? new[] { new Color(1, 1, 1, 1), new Color(0, 0, 0, 1), new Color(0.5f, 0.5f, 0.5f, 1) } : new Color[0];
    }
}
