/*
 * Fills a grid with one cloned entry per region item in the session inventory. Entries from any
 * earlier call are destroyed first, so repeated Setup calls do not stack duplicates. The hidden
 * template serves only as the source for cloning.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.UI;

public class LiveRoomTemplateWin : MonoBehaviour
{

    public LiveRoomTemplateItem Template;
    public RectTransform Container;
    public GridLayoutGroup ContentGLG;

    List<GameObject> _items = new List<GameObject>();
    
    public void Setup(RoomFloorBaseInternal floor)
    {
        Template.gameObject.SetActive(false);
        
        // Clear Old
        foreach (GameObject _item in _items)
        {
            Destroy(_item);
        }
        _items.Clear();
        
        // Grab all region items
        IEnumerable<PlayerInventoryItem> _invItems = Session.Inventory.Where(a => a.Type == "InventoryRegion");
        
        // Disable Template
        Template.gameObject.SetActive(false);

        // Setup Items
        foreach (PlayerInventoryItem _item in _invItems)
        {
            // Clone
            GameObject _gameObject = Instantiate(Template.gameObject);
            _items.Add(_gameObject);
            
            // Set up
            _gameObject.SetActive(true);
            _gameObject.transform.SetParent(Container, false);
            _gameObject.transform.position = Template.gameObject.transform.position;
            // Each clone moves to the top of the container, so the final order is the reverse of
            // the inventory order.
            _gameObject.transform.SetAsFirstSibling();
            
            // And Cache
            LiveRoomTemplateItem _itemComponent = _gameObject.GetComponent<LiveRoomTemplateItem>();
            _itemComponent.Setup(_item);
        }
        
        // Adjust Height
        Container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (ContentGLG.cellSize.y + ContentGLG.spacing.y) * (((_invItems.Count() + 1) / 2)) + 20);
    }
}
