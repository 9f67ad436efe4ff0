/*
 * Inventory item that opens the bundle window with its bundle data. Unpack must run first so
 * BundleData is loaded before Use passes it on. Pack stores nothing, and Cooldown reports 1.
 */
using UnityEngine;

internal class InventoryBundle : PlayerInventoryItem
{
    protected BundleData BundleData;
    protected float LastUseTime;

    protected float CooldownTime = 10.0f;

    public override string Pack()
    {
        return "";
    }

    public override void Unpack(GameItem<System.Xml.XmlNode, System.Xml.XmlNode> storage)
    {
        base.Unpack(storage);

        this.BundleData = this.GetDataAs<BundleData>();
    }

    public override bool Usable
    {
        get
        {
            return true;
        }
    }

    public override void Use()
    {
        UIManager.BundleWin.Show(PlayerItemID, Name, BundleData);   
    }

    public override float Cooldown
    {
        get
        {
            return 1f;
        }
    }
}
