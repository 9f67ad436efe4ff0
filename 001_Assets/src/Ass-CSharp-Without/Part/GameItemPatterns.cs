/*
 * Deserializes a Patterns root into a list of Pattern elements, each naming its texture maps,
 * icon, preview and shader.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Inheriting List lets the serializer read each child element as a list entry without a wrapper
/// field.
/// </summary>
[Serializable]
[XmlRootAttribute("Patterns")]
public class GameItemPatterns : List<GameItemPattern>
{

}

[Serializable]
[XmlTypeAttribute("Pattern")]
public class GameItemPattern
{

    #region XML deserialzable values

    public int PatternID;

    public string PatternName;

    public int ColourSlots;

    public string TextureURL;

    public string IconURL;

    public string PreviewURL;

    public string Spec;

    public string Normal;

    public string HeightMap;

    public string Occlusion;

    public string Emission;

    public string DetailMask;

    public string Shader;

    #endregion


    #region Local properties

    public UnityEngine.Object TextureImage;

    public UnityEngine.Object PreviewImage;


    #endregion

}
