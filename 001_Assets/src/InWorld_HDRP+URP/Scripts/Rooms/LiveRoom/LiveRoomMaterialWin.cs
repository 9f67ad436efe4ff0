using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LiveRoomMaterialWin : MonoBehaviour
{
    /// <summary>
    /// Cache instance.
    /// </summary>
    internal LiveRoomMaterialCache Cache;

    /// <summary>
    /// The list template.
    /// </summary>
    public LiveRoomMaterialItem Template;

    /// <summary>
    /// The scroll window container.
    /// </summary>
    public RectTransform Container;

    /// <summary>
    /// The picker displaying the local materials for applying on floor.
    /// </summary>
    public LiveRoomMaterialPicker Picker;

    internal bool MaterialPickerSetup;
    /// <summary>
    /// The spawned picker items so we can free them up later
    /// </summary>
    private readonly List<GameObject> _pickerItems = new List<GameObject>();

    /// <summary>
    /// The spawned list items so we can free them up later
    /// </summary>
    private readonly List<GameObject> _items = new List<GameObject>();

    /// <summary>
    /// Closes the material picker.
    /// </summary>
    public void CloseMaterialPicker()
    {
        Picker.gameObject.SetActive(false);
    }

    /// <summary>
    /// Setups the materialPicker.
    /// </summary>
    private void SetupMaterialPicker()
    {
        if (MaterialPickerSetup) return;
        MaterialPickerSetup = true;
        foreach (var item in _pickerItems)
        {
            Destroy(item);
        }

        _pickerItems.Clear();

        Cache = new LiveRoomMaterialCache();

        Picker.gameObject.SetActive(false);
        Picker.Template.gameObject.SetActive(false);

        Cache.OnLoadMaterialBatch += CacheOnOnLoadMaterialBatch;
        Cache.LoadCache();
    }

    /// <summary>
    /// Called when a new cache item has been loaded
    /// </summary>
    /// <param name="liveRoomMaterialCachedItem"></param>
    private void CacheOnOnLoadMaterialBatch(LiveRoomMaterialCachedItem liveRoomMaterialCachedItem)
    {
        var obj = Instantiate(Picker.Template.gameObject);
        _pickerItems.Add(obj);
        Picker.Template.gameObject.SetActive(false);
        obj.transform.SetParent(Picker.Container, false);
        obj.transform.position = Picker.Template.gameObject.transform.position;
        obj.transform.SetAsFirstSibling();
        obj.SetActive(true);

        var mpm = obj.GetComponent<LiveRoomMaterialPickerItem>();
        mpm.Template.gameObject.SetActive(false);
        mpm.GroupName.text = liveRoomMaterialCachedItem.Item.Name;

        for (int i = 0; i < liveRoomMaterialCachedItem.Package.Materials.Length; i++)
        {
            var mpi = liveRoomMaterialCachedItem.Package.Materials[i];
            var obj1 = Instantiate(mpm.Template.gameObject);
            obj1.SetActive(true);
            obj1.transform.SetParent(mpm.Container, false);
            obj1.transform.position = mpm.Template.gameObject.transform.position;
            obj1.transform.SetAsFirstSibling();
            var mpit = obj1.GetComponent<LiveRoomMaterialPickerItemTemplate>();
            mpit.Setup(mpi, liveRoomMaterialCachedItem, i);
        }
    }

    /// <summary>
    /// Setup the specified floor.
    /// </summary>
    /// <param name="floor">Floor.</param>
    public void Setup(RoomFloorBaseInternal floor)
    {
        SetupMaterialPicker();

        foreach (var item in _items)
        {
            Destroy(item);
        }
        _items.Clear();

        var list = floor.Materials;

        Template.gameObject.SetActive(false);

        foreach (var item in list)
        {
            var obj = Instantiate(Template.gameObject);
            _items.Add(obj);
            obj.SetActive(true);
            obj.transform.SetParent(Container, false);
            obj.transform.position = Template.gameObject.transform.position;
            obj.transform.SetAsFirstSibling();
            var materialItem = obj.GetComponent<LiveRoomMaterialItem>();
            materialItem.Setup(item);
        }
    }
}
