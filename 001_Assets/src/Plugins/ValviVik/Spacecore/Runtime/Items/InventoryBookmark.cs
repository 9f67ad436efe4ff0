/*
 * An inventory item that, when used, teleports the player avatar to a region, position and yaw
 * stored in its customisation data. CreateBookmark captures the avatar's current spot and buys a
 * new customised item holding it.
 */
using App;

class InventoryBookmark : PlayerInventoryItem
{
    private BookmarkData _data;

    public override string Pack()
    {
        return "";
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
        var data = this.GetCustomisationAs<BookmarkData>();

        WorldManager.GetPlayerAvatar().TeleportTo(data.RegionID, new UnityEngine.Vector3(data.X, data.Y, data.Z), UnityEngine.Quaternion.Euler(0, data.Rotation, 0));
    }

	public override string DisplayUseKeywordAs { get { return "Teleport"; } }

    public override string Description
    {
        get
        {
            // The customisation is parsed on first read and cached in _data for later calls.
            if(_data == null)
            {
                _data = this.GetCustomisationAs<BookmarkData>();
            }

            return "Teleport to a location in " + _data.Name;
        }
    }

	public static void CreateBookmark()
    {
        var t = WorldManager.GetPlayerAvatar().transform;
        var p = 4001;
        var d = new BookmarkData { RegionID = WorldManager.GetSceneId(), Rotation = t.eulerAngles.y, X = t.position.x, Y = t.position.y, Z = t.position.z, Name = WorldManager.GetRegionName() };

        // On completion, a notice is shown and the bought item is added to the session inventory,
        // replacing any entry with the same player item id.
        AppBootstrap.BuyCustomisedItem<BookmarkData>(p, d, (o) => 
        {
            HintManager.DisplayNotice("Bookmark Created", "Saved a new bookmark", Constants.NoticeType.Info);
            Session.Inventory.AddPurchasedItem(o);
        });
    }

}
