/*
 * Gathers the screenshot presets a player can pick. These are built-in composers, filters, layers
 * and poses from Resources, plus owned inventory items, which are fetched asynchronously. Preload
 * empties and refills all four lists, then starts one coroutine per kind on a shared executor.
 * Each finished download appends to its list and raises OnRebuild, so listeners rebuild once up
 * front and again for each arriving item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

using App;
using UnityEngine;
using ValviVik.Teldevik.Utility;

public class ScreenshotManager
{
    /// <summary>
    /// Static, so every manager shares one executor, created by the first Preload.
    /// </summary>
    static CoRoutineExecutorBaseInternal _cr;

    public Action OnRebuild;

    public readonly List<ScreenshotComposerBaseInternal> Composers = new List<ScreenshotComposerBaseInternal>();
    public readonly List<ScreenshotFilterBaseInternal> Filters = new List<ScreenshotFilterBaseInternal>();
    public readonly List<ScreenshotLayerBaseInternal> Layers = new List<ScreenshotLayerBaseInternal>();
    public readonly List<ScreenshotPoseBaseInternal> Poses = new List<ScreenshotPoseBaseInternal>();

    /// <summary>
    /// Per-kind PlayerItemIDs already requested, which LoadItems uses to skip duplicates. Preload
    /// clears them, so calling it again requests every owned item anew.
    /// </summary>
    private readonly List<int> _composerItemIdList = new List<int>();
    private readonly List<int> _filterItemIdList = new List<int>();
    private readonly List<int> _layerItemIdList = new List<int>();
    private readonly List<int> _poseItemIdList = new List<int>();

    public void Preload()
    {
        if (_cr == null)
        {
            _cr = CoRoutineExecutorBaseInternal.Build("Screenshot Preset Manager");
        }
        
        // Sorted by Priority, highest first; for example, priorities 1, 5 and 3 come out in the
        // order 5, 3, 1.
        var composers = Resources.LoadAll<ScreenshotComposerBaseInternal>("Screenshot/Composers").OrderByDescending(x => x.Priority);
        var filters = Resources.LoadAll<ScreenshotFilterBaseInternal>("Screenshot/Filters");
        var layers = Resources.LoadAll<ScreenshotLayerBaseInternal>("Screenshot/Layers");
        var poses = Resources.LoadAll<ScreenshotPoseBaseInternal>("Screenshot/Poses");
        
        Composers.Clear();
        Filters.Clear();
        Layers.Clear();
        Poses.Clear();
        _composerItemIdList.Clear();
        _filterItemIdList.Clear();
        _layerItemIdList.Clear();
        _poseItemIdList.Clear();

        Composers.AddRange(composers);
        Filters.AddRange(filters);
        Layers.AddRange(layers);
        Poses.AddRange(poses);

        var composerItems = Session.Inventory.FindAll(x => x.Type == "InventoryCameraComposer");
        var filterItems = Session.Inventory.FindAll(x => x.Type == "InventoryCameraFilter");
        var layerItems = Session.Inventory.FindAll(x => x.Type == "InventoryCameraLayer");
        var poseItems = Session.Inventory.FindAll(x => x.Type == "InventoryCameraPose");

        _cr.StartCoroutine(LoadItems(composerItems, _composerItemIdList, (startedGo) => { Composers.Add(startedGo.GetComponent<ScreenshotComposerBaseInternal>()); if (OnRebuild != null) OnRebuild(); }));
        _cr.StartCoroutine(LoadItems(filterItems, _filterItemIdList, (startedGo) => { Filters.Add(startedGo.GetComponent<ScreenshotFilterBaseInternal>()); if (OnRebuild != null) OnRebuild(); }));
        _cr.StartCoroutine(LoadItems(layerItems, _layerItemIdList, (startedGo) => { Layers.Add(startedGo.GetComponent<ScreenshotLayerBaseInternal>()); if (OnRebuild != null) OnRebuild(); }));
        _cr.StartCoroutine(LoadItems(poseItems, _poseItemIdList, (startedGo) => { Poses.Add(startedGo.GetComponent<ScreenshotPoseBaseInternal>()); if (OnRebuild != null) OnRebuild(); }));

        // Raised once the built-in presets are in place, before most inventory downloads have
        // finished.
        if (OnRebuild != null) OnRebuild();
    }

    /// <summary>
    /// Loads items strictly one at a time. The flag set by either the success or the error callback
    /// releases the wait loop, so a failed item is logged and the next one begins.
    /// </summary>
    IEnumerator LoadItems(List<PlayerInventoryItem> items, List<int> existingIds, Action<GameObject> onItemLoaded)
    {
        foreach (var item in items)
        {
            // An ID already recorded is skipped, so duplicate inventory entries load only once.
            if (existingIds.Contains(item.PlayerItemID)) continue;
            existingIds.Add(item.PlayerItemID);

            bool isLoaded = false;
            var path = item.ResourcePath;
            var url = AppBootstrap.EncodeResourceURL(path);

            AssetLoader.LoadGameObject(url, new Action<GameObject>((go) =>
            {
                onItemLoaded(go);
                isLoaded = true;
            }), 0, (err) =>
            {
                Debug.LogError(err);
                isLoaded = true;
            });

            while (!isLoaded) yield return null;
        }
    }
}
