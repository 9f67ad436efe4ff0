using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Mathf = UnityEngine.Mathf;
using Time = UnityEngine.Time;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Client player inventory item subclass.
/// Made to handle clothing.
/// </summary>
public class InventoryClothing : PlayerInventoryItem
{
    /// <summary>
    /// The clothing data.
    /// </summary>
    protected ClothingData ClothingData;
    /// <summary>
    /// The clothing customisation data.
    /// </summary>
    public ClothesCustomisationData Appearance;
    /// <summary>
    /// The slots this item can be worn in (slot numbers).
    /// </summary>
    public ValidClothingSlots[] Slots;
    /// <summary>
    /// The time since last use.
    /// </summary>
    protected float LastUseTime;
    /// <summary>
    /// The cooldown between uses.
    /// </summary>
    protected float CooldownTime = 10f;

    /// <summary>
    /// Gets the slot information.
    /// </summary>
    /// <value>The slot information.</value>
    public int[] SlotInfo
    {
        get
        {
            if (ClothingData == null || String.IsNullOrEmpty(ClothingData.Slots))
            {
                return new int[]{};
            }
            return ClothingData.Slots.Split(',').Select(x => Int32.Parse(x)).ToArray();
        }
    }

    /// <summary>
    /// Gets the clothing attachment bone name.
    /// </summary>
    /// <value>The name of the bone.</value>
    public string BoneName
    {
        get
        {
            return ClothingData != null ? ClothingData.BoneName : "";
        }
    }

    /// <summary>
    /// Gets the clothes layer.
    /// </summary>
    /// <value>The clothing layer.</value>
    public ClothingItemLayer Layer
    {
        get
        {
            return ClothingData != null ? ClothingData.Layer : ClothingItemLayer.Underwear;
        }
    }

    /// <summary>
    /// Unpack the item from storage.
    /// </summary>
    /// <param name="storage">Storage.</param>
    public override void Unpack(GameItem<XmlNode, XmlNode> storage)
    {
        base.Unpack(storage);
        ClothingData = GetDataAs<ClothingData>();
        Slots = ClothingSlot.ConvertToValidClothingSlots(SlotInfo);
        Appearance = GetCustomisationAs<ClothesCustomisationData>();
    }

    /// <summary>
    /// Gets the clothes equip string.
    /// </summary>
    /// <value>The equip string.</value>
    public override string DisplayUseKeywordAs
    {
        get
        {
            return "Wear";
        }
    }

    public override string Pack()
    {
        return SaveData(ClothingData);
    }

    /// <summary>
    /// Gets a value indicating whether this is usable.
    /// </summary>
    /// <value><c>true</c> if this instance is usable; otherwise, <c>false</c>.</value>
    public override bool Usable
    {
        get
        {
            return true;
        }
    }

    public override void Use()
    {
        WearItem();
    }

    public void CustomizeClothing()
    {
        UIManager.CustomizationWin.Show(this);
    }

    public override float Cooldown
    {
        get
        {
            return 1f;
        }
    }

    /// <summary>
    /// Gets the player cloth item.
    /// </summary>
    /// <value>The cloth item.</value>
    public PlayerClothesItem ClothesItem
    {
        get
        {
            return new PlayerClothesItem
            {
                ItemID = ItemID,
                PlayerItemID = PlayerItemID,
                Appearance = Appearance,
                BoneName = BoneName,
                Skeleton = Skeleton,
                Name = Name,
                PrefabURL = ResourcePath,
                Slots = Slots,
            };
        }
    }

    /// <summary>
    /// Attempt to wear the item.
    /// </summary>
    private void WearItem()
    {
        // Check for no myself object, or it hasn't loaded yet.
        if (WorldManager.GetLocalAvatar() == null || !WorldManager.GetLocalAvatar().Appearance.Loaded)
        {
            HintManager.DisplayNoticeMessage("Changing Clothes", "Please wait a moment and try again", Constants.NoticeType.Info);
            return;
        }
        // Get the currently attached items
        IEnumerable<PlayerClothesItem> refs = WorldManager.GetLocalAvatar().Appearance.AttachedItems.Select(x => x.Key);
        List<int> pids = new List<int>();
        PlayerClothesItem item = ClothesItem;
        foreach (PlayerClothesItem oldItem in refs)
        {
            if (!ClothingSlot.Intersects(oldItem.Slots, item.Slots))
            {
                pids.Add(oldItem.PlayerItemID);
            }
        }
        pids.Add(item.PlayerItemID);
        if (pids.Count() > 14)
        {
            HintManager.DisplayNoticeMessage(Translation.Get("GeneralOutfit"), Translation.Get("OutfitWearingTooMany"), Constants.NoticeType.Warning);
            return;
        }
        HintManager.DisplayNoticeMessage("Saving Avatar", "Changing your outfit...", Constants.NoticeType.Info);
        
        AppBootstrap.UpdatePlayerAvatarOutfit(WorldManager.GetLocalAvatar().Appearance.Details.AvatarID, pids, WorldManager.GetLocalAvatar().Appearance.Details.Appearance,
            delegate(PlayerAvatar output)
        {
            HintManager.DisplayNoticeMessage("Saving Avatar", "Outfit changed", Constants.NoticeType.Info);
            // Refresh the data from the server
            WorldManager.GetLocalAvatar().Appearance.LoadAvatar(output, true, null, true);
            NetworkBaseInternal.SendAvatarRefresh(Session.AvatarID);
        }, 
            delegate(GenericResponse response)
        {
            if (response.Code == 0)
            {
                int result = CallbackHelpers.ShowAlert(response.Message, "OK", null, null, null);
                return;
            }
            HintManager.DisplayNoticeMessage("Saving Avatar", "Outfit changed", Constants.NoticeType.Info);
            // Do it anyway, in a state that it was previously wearing
            WorldManager.GetLocalAvatar().RefreshAvatar();
            NetworkBaseInternal.SendAvatarRefresh(Session.AvatarID);
        });
    }
}
internal class InventoryDecalPack : PlayerInventoryItem
{
    public InventoryDecalPack() : base()
    {
    }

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

    public void GetDecalPack(Action<SymbolPackage> onLoad)
    {
        var url = AppBootstrap.GetUrl(ResourcePath);
        AssetLoader.DownloadAsset<SymbolPackage>(url, onLoad, 0, null);
    }
}
internal class InventoryFurniture : PlayerInventoryItem
{
    protected float LastUseTime;
    protected float CooldownTime = 10f;

    public InventoryFurniture() : base()
    {
    }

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
        HintManager.DisplayNoticeMessage("Edit your room", "This can be used during room customisation only.", Constants.NoticeType.Info);
    }

    public override float Cooldown
    {
        get
        {
            return 0f;
        }
    }
}
/// <summary>
/// Player inventory gesture.
/// </summary>
public class InventoryGesture : PlayerInventoryItem
{
    /// <summary>
    /// Last time the gesture was used.
    /// </summary>
    protected float LastUseTime;

    /// <summary>
    /// The gesture cooldown in seconds.
    /// </summary>
    protected float CooldownTime = 10f;

    /// <summary>
    /// The last played gesture.
    /// </summary>
    public static int LastPlayedGesture = 0;

    /// <summary>
    /// Pack the gesture.
    /// </summary>
    /// <returns>The gesture in string form.</returns>
    public override string Pack()
    {
        return "";
    }

    /// <summary>
    /// Gets a value indicating whether this is usable.
    /// </summary>
    /// <value><c>true</c> if this instance is usable; otherwise, <c>false</c>.</value>
    public override bool Usable
    {
        get
        {
            return Cooldown >= 1f;
        }
    }

    /// <summary>
    /// Use the gesture.
    /// </summary>
    public override void Use()
    {
        if (PlatformChecks.IsVrActive())
        {
            HintManager.DisplayNoticeMessage("Not supported in VR", "Gestures are currently unsupported in VR.", Constants.NoticeType.Info);
            return;
        }
        if (AvatarEffectBaseInternal.CurrentOwnedEffect != null)
        {
            HintManager.DisplayNoticeMessage("Exit your current animation first", "You must exit the current animation before triggering another one.", Constants.NoticeType.Warning);
            return;
        }
		LastUseTime = Time.time;
        Vector3 pos = WorldManager.GetLocalAvatar().transform.root.position;
        Quaternion rot = WorldManager.GetLocalAvatar().transform.root.rotation;
        LastPlayedGesture = ItemID;

        string objUrl = AppBootstrap.GetUrl(Storage.Path);
        NetworkedObjectManagerBaseInternal.Instantiate(objUrl, Session.AvatarID, new Position(pos, rot), new VariableHashtable { { 0, (int)Session.AvatarID }, { 1, objUrl } }, false);
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="InventoryGesture"/> can be previewed.
    /// </summary>
    /// <value><c>true</c> if can preview; otherwise, <c>false</c>.</value>
    public override bool CanPreview
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Generates a preview version of the gesture on the passed GameObject (usually one with an animator on).
    /// </summary>
    public override void GeneratePreview(GameObject target)
    {
        // Load the gesture
        AssetLoader.DownloadAsset<GameObject>(AppBootstrap.GetUrl(Storage.Path), delegate(GameObject obj) {
            var sceneItem = UnityEngine.Object.Instantiate(obj, target.transform.position, target.transform.rotation) as GameObject;
            sceneItem.transform.parent = target.transform;
        }, 0, null);
        base.GeneratePreview(target);
    }

    /// <summary>
    /// Gets the cooldown.
    /// </summary>
    /// <value>The cooldown.</value>
    public override float Cooldown
    {
        get
        {
            return Mathf.Clamp01((Time.time - LastUseTime) / CooldownTime);
        }
    }
}
/// <summary>
/// Player inventory inert item. Meant to be non-usable.
/// </summary>
public class InventoryInert : PlayerInventoryItem
{
    /// <summary>
    /// Last time the item was used.
    /// </summary>
    protected float LastUseTime;

    /// <summary>
    /// The cooldown between uses.
    /// </summary>
    protected float CooldownTime = 10f;

    /// <summary>
    /// Pack the item.
    /// </summary>
    /// <returns>The item in string form.</returns>
    public override string Pack()
    {
        return "";
    }

    /// <summary>
    /// Gets a value indicating whether this is usable.
    /// </summary>
    /// <value><c>true</c> if this instance is usable; otherwise, <c>false</c>.</value>
    public override bool Usable
    {
        get
        {
            return ItemID == 1;
        }
    }

    /// <summary>
    /// Use the item.
    /// </summary>
    public override void Use()
    {
    }

    /// <summary>
    /// Gets the cooldown.
    /// </summary>
    /// <value>The cooldown.</value>
    public override float Cooldown
    {
        get
        {
            if (ItemID == 1)
            {
                return 1f;
            }
            return 0f;
        }
    }
}
public class InventoryMaterialPack : PlayerInventoryItem
{
    public InventoryMaterialPack() : base()
    {
    }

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
        HintManager.DisplayNoticeMessage("Edit your room", "This can be used during room customisation only.", Constants.NoticeType.Info);
    }
}
public class InventoryRegion : PlayerInventoryItem
{
    public InventoryRegion() : base()
    {
    }

    public override string Pack() { return ""; }

    public override bool Usable
    {
        get
        {
            return true;
        }
    }

    public override void Use() {
        CallbackHelpers.ShowAlert("To use this, enter Build Mode in a region you own, and select it from the Templates list.","OK", null, null, null);
    }

    public RegionData RegionData
    {
        get
        {
            return GetDataAs<RegionData>();
        }
    }
}
/// <summary>
/// Data stored with a region template item.
/// </summary>
[Serializable]
[XmlRoot("RegionData")]
public class RegionData
{
    public int BackgroundID;
}
public class InventorySpawnable : PlayerInventoryItem
{
    /// <summary>
    /// Last time the spawner was used.
    /// </summary>
    protected float LastUseTime;

    /// <summary>
    /// The cooldown between use (in seconds).
    /// </summary>
    protected float CooldownTime = 10f;

    /// <summary>
    /// Pack the spawnable item.
    /// </summary>
    /// <returns>The object in string form.</returns>
    public override string Pack()
    {
        return "";
    }

    /// <summary>
    /// Gets a value indicating whether this is usable.
    /// </summary>
    /// <value><c>true</c> if this instance is usable; otherwise, <c>false</c>.</value>
    public override bool Usable
    {
        get
        {
            return Cooldown >= 1f;
        }
    }

    /// <summary>
    /// Use the object.
    /// </summary>
    public override void Use()
    {
        LastUseTime = Time.time;
        Vector3 pos = WorldManager.GetLocalAvatar().transform.root.position + WorldManager.GetLocalAvatar().transform.root.forward * 1.5f + new Vector3(0,5,0);
        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit, 15))
        {
            pos = hit.point;
        }
        else
        {
            pos -= new Vector3(0, 5, 0);
        }
        Quaternion rot = WorldManager.GetLocalAvatar().transform.root.rotation;
        NetworkedObjectManagerBaseInternal.Instantiate(Storage.Path, Session.AvatarID, new Position(pos, rot), null, true);
    }

    public void Use(Vector3 hitLocation)
    {
        LastUseTime = Time.time;
        Vector3 pos = hitLocation + new Vector3(0, 1, 0);
        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit, 5))
        {
            pos = hit.point;
        }
        else
        {
            pos -= new Vector3(0, 1, 0);
        }
        Quaternion rot = WorldManager.GetLocalAvatar().transform.root.rotation;
        NetworkedObjectManagerBaseInternal.Instantiate(Storage.Path, Session.AvatarID, new Position(pos, rot), null, true);
    }

    /// <summary>
    /// Gets the store equip string.
    /// </summary>
    /// <value>The equip string.</value>
    public override string DisplayUseKeywordAs
    {
        get
        {
            return "Spawn";
        }
    }

    /// <summary>
    /// Gets the cooldown.
    /// </summary>
    /// <value>The cooldown.</value>
    public override float Cooldown
    {
        get
        {
            return Mathf.Clamp01((Time.time - LastUseTime) / CooldownTime);
        }
    }
}
internal class InventoryVehicle : PlayerInventoryItem
{
    protected float LastUseTime;
    protected float CooldownTime = 10f;

    public InventoryVehicle() : base()
    {
    }

    public override string Pack()
    {
        return "";
    }

    public override bool Usable
    {
        get
        {
            return Cooldown >= 1f;
        }
    }

    public override void Use()
    {
        if (string.IsNullOrEmpty(Storage.Path))
        {
            Debug.LogWarning("Warning: Vehicle path is empty - will be unable to load?");
            return;
        }
        var url = AppBootstrap.GetUrl(Storage.Path);
        LastUseTime = Time.time;
        Vector3 pos = WorldManager.GetLocalAvatar().transform.position + WorldManager.GetLocalAvatar().transform.forward * 10 + new Vector3(0,2,0);
        Quaternion rot = WorldManager.GetLocalAvatar().transform.rotation;
        NetworkedObjectManagerBaseInternal.Instantiate(url, Session.AvatarID, new Position(pos, rot), null, false);
    }

    public override string DisplayUseKeywordAs
    {
        get
        {
            return "Drive";
        }
    }

    public override float Cooldown
    {
        get
        {
            return Mathf.Clamp01((Time.time - LastUseTime) / CooldownTime);
        }
    }
}
