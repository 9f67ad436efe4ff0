/*
 * Holds achievement records read from XML and turns one record into an entry that the texture
 * cache can display.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using App;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// XmlRoot lets XmlSerializer read an Achievements root element straight into this list.
/// </summary>
[Serializable]
[XmlRootAttribute("Achievements")]
public class AchievementsResponse : List<Achievement>
{
}

[Serializable]
public class Achievement
{
    public int ID;
    public int Category;
    public string Group;
    public string Name;
    public string Description;
    public string Icon;
    public string Dependencies;
    public string Title;
    public int Awarded;
    public string Progress;
    public string UpdateTime;

    internal TextureCache.TextureEntry ToDisplayInfo()
    {
        TextureCache.TextureEntry u = new TextureCache.TextureEntry();
        u.Texture = AssetLoader.LoadWebTexture(Icon, false, false);
        u.Name = Name;
        // The entry's Path field receives the achievement's Description.
        u.Path = Description;
        return u;
    }
}
