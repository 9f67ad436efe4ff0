/*
 * Swaps the material in a set of renderer slots for one chosen from a material package tied to a
 * player item. SetFromNetwork first stores the received IDs and path. If the live room window's
 * cache already holds that package, it applies the material at once. Otherwise it loads the
 * package asset by resource path, caches it for later calls and applies the material in the load
 * callback.
 */
using System;
using System.Linq;
using App;
using UnityEngine;

[Serializable]
public class RoomMaterialBaseInternal
{

    [NetworkGUID]
    [HeaderAttribute("Network ID")]
    public string ID = Guid.NewGuid().ToString("N");
    
    public string Name;
    public RoomMaterialType FilterType;

    public RoomMaterialInstanceBaseInternal[] AssociatedMaterials;

    internal int PlayerItemID;
    internal int MaterialIDX;
    internal string ResourcePath;

    public void SetFromNetwork(SerializedRoomMaterial url)
    {
        PlayerItemID = url.PlayerItemID;
        MaterialIDX = url.MaterialIndex;
        ResourcePath = url.ResourcePath;

        // An item ID of 0 stores the fields but applies nothing, leaving the renderers as they
        // are.
        if (url.PlayerItemID == 0)
            return;

        if (LiveRoomWindow.Instance != null)
            if (LiveRoomWindow.Instance.MaterialWin != null)
                if (LiveRoomWindow.Instance.MaterialWin.Cache != null)
                {
                    LiveRoomMaterialCache cache = LiveRoomWindow.Instance.MaterialWin.Cache;
                    if (cache.GetLoadedPackages.ContainsKey(url.PlayerItemID))
                    {
                        MaterialPackageBaseInternal pack = cache.GetLoadedPackages[url.PlayerItemID].Package;
                        foreach (RoomMaterialInstanceBaseInternal roomMaterial in AssociatedMaterials)
                        {
                            // The sharedMaterials array returned is a copy, so one slot is changed
                            // in it and the whole array is assigned back. Writing to the copy
                            // alone would not change the renderer.
                            Material[] shares = roomMaterial.Renderer.sharedMaterials;
                            shares[roomMaterial.MaterialIndex] = pack.Materials[url.MaterialIndex].Material;
                            roomMaterial.Renderer.sharedMaterials = shares;
                        }

                        return;
                    }
                }

        
        // Application happens inside the callback, so the renderers keep their old material until
        // the asset arrives.
        AssetLoader.GetGameAssetOfType<GameObject>(AppBootstrap.GetAssetUrl(url.ResourcePath), (a) =>
        {
            MaterialPackageBaseInternal mat = a.GetComponent<MaterialPackageBaseInternal>();
            
            // Store for later, so loading assetbundles once!
            if (LiveRoomWindow.Instance != null)
                if (LiveRoomWindow.Instance.MaterialWin != null)
                    if (LiveRoomWindow.Instance.MaterialWin.Cache != null)
                        LiveRoomWindow.Instance.MaterialWin.Cache.GetLoadedPackages[url.PlayerItemID] = new LiveRoomMaterialCachedItem() { Package = mat, Item = Session.Inventory.FirstOrDefault(i => i.PlayerItemID == url.PlayerItemID) as InventoryMaterialPack };
            
            // And inject
            foreach (RoomMaterialInstanceBaseInternal roomMaterial in AssociatedMaterials)
            {
                Material[] shares = roomMaterial.Renderer.sharedMaterials;
                shares[roomMaterial.MaterialIndex] = mat.Materials[url.MaterialIndex].Material;
                roomMaterial.Renderer.sharedMaterials = shares;
            }
        }, 0, null);
    }

}
