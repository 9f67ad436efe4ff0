/*
 * List entry for one region inventory item. Setup shows its name and icon, Select opens a
 * confirmation popup, and ReloadRegionRoutine reloads the current world after a three-second wait.
 */
using System.Collections;
using App;
using UnityEngine;
using UnityEngine.UI;

public class LiveRoomTemplateItem : MonoBehaviour
{

    public RawImage Image;
    public Text Name;

    PlayerInventoryItem _item;

    public void Select()
    {
        // Popup a verification
        UIManager.OpenPopup("Are you certain you want to change template? This will erase the current layout of your region and cannot be undone.", "Swap Template", () =>
        {
        }, "Not now");
    }

    public IEnumerator ReloadRegionRoutine()
    {
        // Wait a moment before reloading
        yield return new WaitForSeconds(3f);
        
        // Passes the current world ID and instance ID, so the same region is loaded again.
        WorldManager.LoadWorld(WorldManager.GetCurrent().ID, WorldManager.GetInstanceId(), true);
    }

    public void Setup(PlayerInventoryItem item)
    {
        _item = item;
        Name.text = item.Name;
        Image.texture = item.Icon2D;
    }

}
