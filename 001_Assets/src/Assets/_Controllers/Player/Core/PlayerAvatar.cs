/*
 * Plain data classes that describe a player avatar for XML serialization: a PlayerAvatar holds its
 * appearance data and a list of clothing items, and PlayerAvatarList is the XML root for many
 * avatars. Attributes rename the XML elements, so clothing entries are written as ClothesItem,
 * slots as Occupy and head weights as Mix. Field initializers supply defaults that stay in place
 * when the XML leaves those elements out.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class PlayerClothesItem
{
    [XmlElement("Appearance")]
    public ClothesCustomisationData Appearance;
    public int Skeleton;
    public int ItemID;
    public int PlayerItemID;
    public string PrefabURL;
    public string Name;
    public string Category;
    public string BoneName;
    [XmlArrayItem("Occupy")]
    public ValidClothingSlots[] Slots;
    [XmlElement("CLayer")]
    public ClothingItemLayer Layer;
    public bool Skinned
    {
        // True exactly when BoneName is null or empty; with no setter, XmlSerializer neither
        // writes nor reads this property.
        get { return string.IsNullOrEmpty(BoneName); }
    }
}

[Serializable]
public class PlayerHeadData
{
    [XmlArrayItem("Mix")]
    public float[] HeadStrengths = new[] { 1f, 0, 0 };
}

[Serializable]
public class PlayerSliderData
{
    public string SliderName;
    public float SliderValue;
}

[Serializable]
public class PlayerClothesData
{
    public int ItemID;
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 Scale;
}
[Serializable]
public class PlayerAppearanceData
{
    public PlayerSliderData[] SliderData;
    public PlayerClothesData[] ClothesData;
    public Color SkinTone = Color.white;
    /// <summary>
    /// Color32 stores bytes, so each 105 becomes about 0.41 (105/255) once converted to Color.
    /// </summary>
    public Color SkinSpecular = new Color32(105, 105, 105, 255);
    public float Height = 1f;
	public PlayerHeadData Head = new PlayerHeadData();
}

[Serializable, XmlRoot]
public class PlayerAvatar
{
    public int Skeleton;
    public uint AvatarID;
    public string Name;
    public int UserGrade;
    public PlayerAppearanceData Appearance;
    [XmlArrayItem("ClothesItem")]
    public List<PlayerClothesItem> Clothing;
}

[Serializable,XmlRoot("PlayerAvatarList")]
public class PlayerAvatarList:List<PlayerAvatar>
{
	
}
