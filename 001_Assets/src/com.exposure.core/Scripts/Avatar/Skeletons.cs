/*
 * Holds a fixed table of three skeletons keyed by ID in a static dictionary that the static
 * constructor fills once. Callers look skeletons up by ID or name, list their names, or load the
 * avatar prefab for a detail level. GetTemplate goes through GetSkeleton and App.AssetLoader,
 * while the other methods read the dictionary directly. Skeleton and Skeletons are shaped for XML
 * serialization, with Skeletons as the root list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("Skeletons")]
public class Skeletons : List<Skeleton> { }

[System.Serializable]
[XmlType("Skeleton")]
public class Skeleton
{

    public int ID;

    public string Name;

    public string Path;

    public string PathHD;

    public string FallbackMaterialPath;

    public Gender Gender;

    /// <summary>
    /// Global scale that was affecting the model when created
    /// </summary>
    public float GlobalScale = 1f;

}

public static class SkeletonManager
{

    /// <summary>
    /// Filled only in the static constructor, with each key equal to that skeleton's ID.
    /// </summary>
    static private Dictionary<int, Skeleton> skeletons;


    static SkeletonManager()
    {
        if (skeletons == null)
        {
            skeletons = new Dictionary<int, Skeleton>();

            // Has an empty Path and no PathHD, so GetTemplate returns null for ID 0 at every
            // detail level.
            Skeleton unisexSkeleton = new Skeleton() { ID = 0, Name = "Unisex", Path = "", Gender = Gender.Unknown }; // this is fake, it's not attached to any avatar.
            skeletons.Add(unisexSkeleton.ID, unisexSkeleton);

            Skeleton maleSkeleton = new Skeleton() { ID = 1, Name = "Base Male", Path = "Prefabs/Avatars/Male", PathHD = "Prefabs/Avatars/MaleHD", FallbackMaterialPath = "Materials/Avatar/space_male modern fallback", Gender = Gender.Male };
            skeletons.Add(maleSkeleton.ID, maleSkeleton);

            Skeleton femaleSkeleton = new Skeleton() { ID = 2, Name = "Base Female", Path = "Prefabs/Avatars/Female", PathHD = "Prefabs/Avatars/FemaleHD", FallbackMaterialPath = "Materials/Avatar/space_female modern fallback", Gender = Gender.Female };
            skeletons.Add(femaleSkeleton.ID, femaleSkeleton);
        }
    }


    static public Skeleton GetSkeleton(int id)
    {
        Skeleton result = null;
        // The key check makes an unknown ID return null instead of throwing.
        if (skeletons.ContainsKey(id))
        {
            result = skeletons[id];
        }
        return result;
    }

    /// <summary>
    /// Scans in dictionary order with case-sensitive equality and returns the first match, or null
    /// if nothing matches.
    /// </summary>
    static public Skeleton GetSkeletonByName(string name)
    {
        Skeleton result = null;
        foreach (Skeleton skeleton in skeletons.Values)
        {
            if (name == skeleton.Name)
            {
                result = skeleton;
                break;
            }
        }
        return result;
    }



    /// <summary>
    /// Medium or the enum's zero value loads Path, High loads PathHD, and any other level returns
    /// null. An empty path also gives null, as with ID 0 at Medium.
    /// </summary>
    static public GameObject GetTemplate(int id, ClothingLOD detailLevel = ClothingLOD.Medium)
    {
        GameObject template = null;
        Skeleton skeleton = GetSkeleton(id);
        if (skeleton != null)
        {
            if ((detailLevel == ClothingLOD.Medium) || (detailLevel == 0))
            {
                if (!string.IsNullOrEmpty(skeleton.Path))
                {
                    template = App.AssetLoader.LoadGameObject(skeleton.Path);
                }
            }

            if (detailLevel == ClothingLOD.High)
            {
                if (!string.IsNullOrEmpty(skeleton.PathHD))
                {
                    template = App.AssetLoader.LoadGameObject(skeleton.PathHD);
                }
            }
        }
        return template;
    }


    static public string[] GetSkeletonNames()
    {
        // Sized to Count, so the Unisex entry is included.
        string[] result = new string[skeletons.Count];

        int i = 0;
        foreach(Skeleton skeleton in skeletons.Values)
        {
            result[i] = skeleton.Name;
            ++i;
        }

        return result;
    }

    static public List<string> GetSkeletonNameList()
    {
        var result = new List<string>();
        foreach(Skeleton skeleton in skeletons.Values)
        {
            // Keeps IDs 1 and 2 only, so the built-in table yields the male and female names and
            // drops Unisex.
            if (skeleton.ID <= 0) continue;
            if (skeleton.ID < 3)
                result.Add(skeleton.Name);
        }
        return result;
    }

}
