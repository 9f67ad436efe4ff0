using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

public class LiveRoomMaterialPickerItemTemplate : MonoBehaviour
{
    /// <summary>
    /// The material texture to display.
    /// </summary>
    public RawImage Material;

    /// <summary>
    /// The material package item.
    /// </summary>
    private MaterialPackageItem _mpi;

    /// <summary>
    /// The index of the item in the package.
    /// </summary>
    private int _idx;

    /// <summary>
    /// The package item id of the package.
    /// </summary>
    private int _pii;

    /// <summary>
    /// The resource path of the material package asset.
    /// </summary>
    private string _prefabString;

    /// <summary>
    /// Selects the item.
    /// </summary>
    public void SelectItem()
    {
    }

    /// <summary>
    /// Setup the specified mpi, liveRoomMaterialCachedItem and i.
    /// </summary>
    /// <param name="mpi">Mpi.</param>
    /// <param name="liveRoomMaterialCachedItem">Cached material package.</param>
    /// <param name="i">The index.</param>
    public void Setup(MaterialPackageItem mpi, LiveRoomMaterialCachedItem liveRoomMaterialCachedItem, int i)
    {
        _mpi = mpi;
        _pii = liveRoomMaterialCachedItem.Item.PlayerItemID;
        _prefabString = liveRoomMaterialCachedItem.Item.ResourcePath;
        _idx = i;

        if (i < liveRoomMaterialCachedItem.Package.Materials.Length)
        {
            // Use preview texture if it exists, otherwise fallback to building the thumbnail from
            // the asset material texture
            Material.texture = liveRoomMaterialCachedItem.Package.Materials[i].Preview != null ? liveRoomMaterialCachedItem.Package.Materials[i].Preview : liveRoomMaterialCachedItem.Package.Materials[i].Material.mainTexture;
        }
    }
}
