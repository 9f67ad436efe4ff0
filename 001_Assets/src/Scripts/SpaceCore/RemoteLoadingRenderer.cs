/*
 * Keeps inspector-set material loading tasks and a static list of material instance IDs shared by
 * every instance and emptied by ResetForSceneLoad.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoteLoadingRenderer : MonoBehaviour
{
    public RemoteLoadingTask[] Jobs;

    /// <summary>
    /// Being static, it survives scene loads until ResetForSceneLoad clears it; 1000 is only the
    /// starting capacity.
    /// </summary>
    internal static List<int> LoadedIDs = new List<int>(1000);

    internal static void ResetForSceneLoad()
    {
        LoadedIDs.Clear();
    }
    
    public void Awake()
    {
        for (var i = 0; i < Jobs.Length; i++)
        {
            var j = Jobs[i];
            // Locks the list itself, so any code locking it cannot change it mid-lookup.
            lock (LoadedIDs)
            {
                var contains = LoadedIDs.Contains(j.Material.GetInstanceID());
            }
        }
    }
}

[System.Serializable]
public class RemoteLoadingTask
{
    public Material Material;
    public string Property;
    public string Filename;
    public RemoteLoadTaskType Type;
}
