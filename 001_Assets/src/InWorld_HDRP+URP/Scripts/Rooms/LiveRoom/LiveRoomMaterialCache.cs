/*
 * Finds inventory entries whose Type is "InventoryMaterialPack" and loads each distinct
 * ResourcePath asynchronously. Each loaded object that has a MaterialPackageBaseInternal is stored
 * with its inventory entry, keyed by PlayerItemID, and announced once through OnLoadMaterialBatch.
 * Subscribe to the event before calling LoadCache, or the announcements are missed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;

public class LiveRoomMaterialCachedItem
{
    public MaterialPackageBaseInternal Package;
    public InventoryMaterialPack Item;
}

/// <summary>
/// A manager for storing the registered client side packages for quick picking.
///
/// Any packages the user owns are downloaded and the material pack is cached here.
/// </summary>
public class LiveRoomMaterialCache
{
    public event Action<LiveRoomMaterialCachedItem> OnLoadMaterialBatch;

    private readonly Dictionary<int, LiveRoomMaterialCachedItem> _loadedPackages = new Dictionary<int, LiveRoomMaterialCachedItem>();
    /// <summary>
    /// A path is recorded before its load finishes, so a later LoadCache call skips it whether or
    /// not that load succeeded.
    /// </summary>
    private readonly List<string> _paths = new List<string>();

    public Dictionary<int, LiveRoomMaterialCachedItem> GetLoadedPackages
    {
        get { return _loadedPackages; }
    }

    public void LoadCache()
    {
        var q = Session.Inventory.Where((w) => w.Type == "InventoryMaterialPack");

        foreach (var item in q)
        {
            if (_paths.Contains(item.ResourcePath))
            {
                continue;
            }

            _paths.Add(item.ResourcePath);


            var item1 = item;



            AssetLoader.LoadAsset<GameObject>(AppBootstrap.GetAssetUrl(item.ResourcePath), (obj) =>
            {
                // The cast relies on the Type string matching the InventoryMaterialPack class; a
                // mismatched entry throws InvalidCastException here.
                OnLoadCallback(obj, (InventoryMaterialPack)item1);
            }, 0, null);
        }
    }

    private void OnLoadCallback(GameObject obj, InventoryMaterialPack pack)
    {
        var package = obj.GetComponent<MaterialPackageBaseInternal>();
        // A loaded object without the component is ignored: it is not cached and raises no event.
        if (package != null)
        {
            var cachedItem = new LiveRoomMaterialCachedItem()
            {
                Item = pack,
                Package = package
            };
            // The indexer overwrites, so two packs with the same PlayerItemID keep whichever
            // finished loading last.
            _loadedPackages[pack.PlayerItemID] = cachedItem;

            if (OnLoadMaterialBatch != null)
                OnLoadMaterialBatch(cachedItem);
        }
    }
}
