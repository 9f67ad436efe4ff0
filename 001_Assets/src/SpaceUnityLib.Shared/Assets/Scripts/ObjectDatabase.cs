/*
 * Maps string IDs to GameObjects in both directions. IDs and Objects are parallel serialized
 * lists, where slot i of one pairs with slot i of the other. The two dictionaries are a cache that
 * RebuildLookup refills whenever the reverse map's count differs from IDs.Count, which every
 * lookup checks first. RebuildFromScene rewrites the lists from the root objects of all loaded
 * scenes: an object already listed keeps its ID, any other root gets a new GUID, and entries that
 * are no longer scene roots are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class ObjectDatabase
{
    public List<string> IDs = new List<string>();
    public List<GameObject> Objects = new List<GameObject>();
    
    private readonly Dictionary<string, GameObject> _idToGameObject = new Dictionary<string, GameObject>();
    
    private readonly Dictionary<GameObject, string> _gameObjectToID = new Dictionary<GameObject, string>();

    // The database of the scene that is loaded now (null when it has none).
    internal static ObjectDatabase Instance => App.WorldManager.GetDatabase();

    internal bool ContainsObject(GameObject go)
    {
        if (go == null)
            return false;
        
        if (_gameObjectToID.Count != IDs.Count)
            RebuildLookup();

        return (_gameObjectToID.ContainsKey(go));
    }
    internal bool ContainsId(string id)
    {
        if (_gameObjectToID.Count != IDs.Count)
            RebuildLookup();

        return (_idToGameObject.ContainsKey(id));
    }

    internal string this[GameObject item]
    {
        get
        {
            if (_gameObjectToID.Count != IDs.Count)
                RebuildLookup();

            if (_gameObjectToID.ContainsKey(item))
            {
                return _gameObjectToID[item];
            }
            else
            {
                // An unknown object yields the Guid.Empty string rather than null.
                return Guid.Empty.ToString("D");
            }
        }
    }

    internal GameObject this[string index]
    {
        get
        {
            if (_gameObjectToID.Count != IDs.Count)
                RebuildLookup();

            if (_idToGameObject.ContainsKey(index))
            {
                return _idToGameObject[index];
            }
            else
            {
                return null;
            }
        }
    }

    internal void RebuildLookup()
    {
        _idToGameObject.Clear();
        _gameObjectToID.Clear();
        for (int i = 0; i < IDs.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so the entries in IDs must stay distinct.
            _idToGameObject.Add(IDs[i], Objects[i]);
            // A null slot keeps its ID in the forward map but gets no reverse entry.
            if (Objects[i] != null)
                _gameObjectToID.Add(Objects[i], IDs[i]);

        }
    }

    internal void RebuildFromScene()
    {
        var globalGameObjects = SceneManager.GetAllScenes().SelectMany(a => a.GetRootGameObjects()).ToList();

        var newDb = new Dictionary<string, GameObject>(globalGameObjects.Count);

        // With the lengths out of step the pairing cannot be relied on, so all entries are
        // discarded and every root then gets a fresh GUID.
        if (IDs.Count != Objects.Count)
        {
            Debug.Log($"Something Wrong with the data: IDs length {IDs.Count} != Objects length {Objects.Count}");
            IDs.Clear();
            Objects.Clear();
        }
        
        foreach (var go in globalGameObjects)
        {
            if (Objects.Contains(go))
            {
                // The first matching slot supplies the ID that is reused for this object.
                var index = Objects.FindIndex(p => p == go);
                newDb[IDs[index]] = go;
            }
            else
            {
                // We need to generate an ID
                string guid = Guid.NewGuid().ToString("D");
                newDb[guid] = go;
            }
        }

        IDs.Clear();
        Objects.Clear();

        foreach (var kvp in newDb)
        {
            IDs.Add(kvp.Key);
            Objects.Add(kvp.Value);
        }
    }
}
