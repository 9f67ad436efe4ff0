/*
 * Inventory item that packs to an empty string and cannot be used.
 */
using UnityEngine;

public class InventoryCameraComposer : PlayerInventoryItem
{
    public override string Pack()
    {
        return "";
    }

    public override bool Usable
    {
        get
        {
            return false;
        }
    }

    public override void Use()
    {
    }
}
