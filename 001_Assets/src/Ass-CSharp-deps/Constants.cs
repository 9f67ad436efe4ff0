using UnityEngine;

/// <summary>
/// Shared constants and enums of the client.
/// </summary>
public static class Constants
{
    // Addresses; the server and asset addresses are the defaults of the bootstrap (PlayerPrefs DBAddress/AssetAddress override them).
    public const string LiveServerUrl = "http://203.0.113.10:6006/";
    public const string TestServerUrl = LiveServerUrl;
    public const string LiveAssetUrl = LiveServerUrl + "assets";
    public const string TestAssetHost = TestServerUrl;
    public const string SpaceUrl = "https://www.platform.example/";
    public const string CuratorUrl = "https://curator.platform.example/";
    public const string WikiUrl = "https://wiki.platform.example/";

    // Currency names.
    public const string Currency1Name = "Silver";
    public const string Currency2Name = "Gold";
    public const string SilverName = Currency1Name;
    public const string ava = Currency1Name;

    // Prices of the social gifts: silver and flower in silver, gold in gold.
    public const int socialGoldMIOSCost = 10;
    public const int socialSilverMIOSCost = 100;
    public const int socialFlowerMIOSCost = 50;

    // Startables check their condition every this many frames.
    public const int ExecuteEveryFrameCountDefault = 10;
    public const int FrameCheckInterval = ExecuteEveryFrameCountDefault;

    // Help tips are the translation keys HelpTips1 .. HelpTips(NumHelpTips - 1).
    public const int NumHelpTips = 10;

    public const uint NpcAvatarId = uint.MaxValue;

    public static readonly Color QuestCompletedColor = new Color(0.45f, 0.8f, 0.3f);

    // Item categories offered by the item editor: category path, content type.
    public static readonly string[,] ItemCategoryArray =
    {
        { "Clothing/Tops", "Clothing" },
        { "Clothing/Bottoms", "Clothing" },
        { "Clothing/Shoes", "Clothing" },
        { "Clothing/Hair", "Clothing" },
        { "Clothing/Accessories", "Clothing" },
        { "Clothing/Costumes", "Clothing" },
        { "Furniture/Seating", "Furniture" },
        { "Furniture/Tables", "Furniture" },
        { "Furniture/Lighting", "Furniture" },
        { "Furniture/Decoration", "Furniture" },
        { "Furniture/Others", "Furniture" },
        { "Gestures/Dances", "Gesture" },
        { "Vehicles/Others", "Vehicle" },
        { "Regions/Others", "Region" }
    };

    public enum NoticeType
    {
        Info,
        Warning,
        Error,
        Reward,
        Loss,
        Online,
        Offline
    }

    /// <summary>
    /// Top categories of the shop; the value is the category ID sent to the server.
    /// </summary>
    public enum Type
    {
        None,
        Clothes,
        SocialGold,
        SocialSilver,
        SocialFlower
    }

    /// <summary>
    /// Item type of an inventory item, numbered as the shop's top categories.
    /// </summary>
    public enum ItemType
    {
        None,
        Clothes,
        SocialGold,
        SocialSilver,
        SocialFlower
    }

    /// <summary>
    /// Reward types as the server numbers them (see GameReward.GameRewardType).
    /// </summary>
    public enum GameRewardType
    {
        Mios = 7,
        GameItem = 8,
        Gold = 9
    }

    /// <summary>
    /// Quest categories, in the order of QuestDesignerBaseInternal.QuestType.
    /// </summary>
    public enum QuestType
    {
        Daily,
        Main,
        Side,
        Activity
    }

    /// <summary>
    /// Quest status as the server numbers it (10 is a quest in progress).
    /// </summary>
    public enum QuestStatus
    {
        NotStarted = 0,
        Unlocked = 10,
        HasCompleted = 20
    }

    public static class CommonResponseCodes
    {
        public const int Succeed = 1;
    }

    /// <summary>
    /// Skeleton IDs, compared with the int skeleton of an avatar.
    /// </summary>
    public static class AvatarSkeletonType
    {
        public const int Alternate = 2;
    }
}
