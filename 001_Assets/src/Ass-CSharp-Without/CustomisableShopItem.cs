using System;
using System.Linq;
using System.Xml.Serialization;

[Serializable]
public class CustomisableShopItem
{

    /// <summary>
    /// The avatar prefab that represents this item, this item will be available for generating patterns from.
    /// 
    /// Pattern matching will be applied here.
    /// PreviewURL will be empty, need prefab at hand to render the preview
    /// </summary>    
    public int ItemID;

    public string PrefabPath;

    public string PreviewURL;

    public ClothingSlot Slots;

    public CustomisablePattern[] Patterns;
}
