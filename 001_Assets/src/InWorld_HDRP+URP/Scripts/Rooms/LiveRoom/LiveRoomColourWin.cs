/*
 * Rebuilds the light list for a floor. It destroys the rows from the previous Setup, hides the
 * template, then clones the template once for each light in floor.Lights under Container.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LiveRoomColourWin : MonoBehaviour
{
    public LiveRoomColourEntry Template;
    public RectTransform Container;

    private List<GameObject> _items = new List<GameObject>();

    public void Setup(RoomFloorBaseInternal floor)
    {
        foreach (var item in _items)
        {
            Destroy(item);
        }
        _items.Clear();

        var lights = floor.Lights;

        // The template stays inactive so it never shows as a row of its own; only the clones are
        // activated.
        Template.gameObject.SetActive(false);

        foreach (var item in lights)
        {
            var obj = Instantiate(Template.gameObject);
            _items.Add(obj);
            obj.SetActive(true);
            obj.transform.SetParent(Container, false);
            obj.transform.position = Template.gameObject.transform.position;
            // Each new row is moved to the top, so rows appear in the reverse of floor.Lights
            // order.
            obj.transform.SetAsFirstSibling();
            var materialItem = obj.GetComponent<LiveRoomColourEntry>();
            materialItem.Setup(item);
        }
    }
}
