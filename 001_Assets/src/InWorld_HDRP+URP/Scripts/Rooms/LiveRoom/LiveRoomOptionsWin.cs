using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Live room options window.
/// </summary>
public class LiveRoomOptionsWin : MonoBehaviour
{
    /// <summary>
    /// The container.
    /// </summary>
    public RectTransform Container;

    /// <summary>
    /// The template.
    /// </summary>
    public LiveRoomOptionsItem Template;

    /// <summary>
    /// The spawned objects.
    /// Used for freeing up memory on garbage collection, want to keep this in scope until we move to a new scene
    /// </summary>
    private List<GameObject> _items = new List<GameObject>();

    /// <summary>
    /// Setup the specified floor.
    /// </summary>
    /// <param name="floor">Floor.</param>
    public void Setup(RoomFloorBaseInternal floor)
    {
        foreach (var item in _items)
        {
            Destroy(item);
        }
        _items.Clear();

        var list = floor.Settings;

        Template.gameObject.SetActive(false);

        foreach (var item in list)
        {
            var obj = Instantiate(Template.gameObject);
            _items.Add(obj);
            obj.SetActive(true);
            obj.transform.SetParent(Container, false);
            obj.transform.position = Template.gameObject.transform.position;
            obj.transform.SetAsFirstSibling();
            var materialItem = obj.GetComponent<LiveRoomOptionsItem>();
            materialItem.Setup(item);
        }
    }
}
