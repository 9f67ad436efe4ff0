using System;
using System.Linq;
using App;
using UnityEngine;

/// <summary>
/// What the session keeps of the user besides the login: friends, mail, inventory, the avatar's gender and skeleton.
/// </summary>
public static partial class Session
{
    public static FriendList FriendList;
    public static MailBox Mail;
    public static PlayerInventory Inventory = new PlayerInventory();
    public static AchievementsResponse Achievements;
    public static PublicRegions PublicRegions;
    public static Gender AvatarGender;
    public static int AvatarSkeleton;
    public static string UserTitle;
    public static string UserProfileImageURL;
    public static int UserGrade;
    public static uint LoginWebServerTimestamp;
    public static DateTime LoginLocalTime = DateTime.UtcNow;

    // The server's clock: its time at login plus the time since.
    public static DateTime ServerTime
    {
        get { return DateTimeOffset.FromUnixTimeSeconds(LoginWebServerTimestamp).UtcDateTime + (DateTime.UtcNow - LoginLocalTime); }
    }

    public static string BuildVersion
    {
        get { return "v" + BuildVersionCoreBaseInternal.GetVersionString(UpdateVersion.ReleaseVersion); }
    }

    public static bool PreviewServer
    {
        get { return !ProductionServer; }
    }

    // The local player's avatar.
    public static AvatarComponentBaseInternal CharacterData
    {
        get { return WorldManager.GetPlayer(); }
    }

    // In a region that the user holds.
    public static bool isInRegionWithHold()
    {
        return WorldManager.HasRegion() && WorldManager.IsRegionOwner();
    }

    // What the login answers besides the user: title, picture, grade and the server's time; then the public regions.
    private static void ApplyLogin(LoginResponse response)
    {
        UserTitle = response.Title;
        UserProfileImageURL = response.ProfileImageURL;
        UserGrade = response.Admin;
        LoginWebServerTimestamp = response.LoginTimestamp;
        LoginLocalTime = DateTime.UtcNow;
        AppBootstrap.Request<PublicRegions>("region/public/", null, regions => PublicRegions = regions, error => Debug.LogWarning("No public regions: " + error));
    }

    // The friend list and, beside it, the friend requests sent to the user.
    public static void LoadFriendList(Action onLoaded)
    {
        AppBootstrap.Request<FriendList>("friends/list/", null, list => AppBootstrap.GetFriendRequests(requests =>
        {
            FriendList = list;
            FriendRequests = requests;
            if (onLoaded != null)
                onLoaded();
        }), error => Debug.LogWarning("Unable to load the friend list: " + error));
    }

    public static Friend FindFriendById(long avatarId)
    {
        return FriendList == null || FriendList.Friends == null ? null : FriendList.Friends.FirstOrDefault(f => f.ID == avatarId);
    }

    public static bool HasFriend(long avatarId)
    {
        return FindFriendById(avatarId) != null;
    }

    public static bool IsAvatarFriend(long avatarId)
    {
        return HasFriend(avatarId);
    }

    public static void LoadMailBox(Action onLoaded)
    {
        AppBootstrap.Request<MailBox>("mail/list/", null, box =>
        {
            Mail = box;
            if (onLoaded != null)
                onLoaded();
        }, error => Debug.LogWarning("Unable to load the mail box: " + error));
    }

    // A new guest account with the given name and outfit template; then it logs in.
    public static void LoginToGridById(Action onSuccess, Action<string> onError, int outfitId, string username, int templateId)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("outfit", outfitId);
        form.AddField("template", templateId);
        AppBootstrap.Request<GenericResponse>("signup/", form, response =>
        {
            if (response.Code != 1)
                onError(response.Message);
            else
                LoginLastVisited(onSuccess, onError, username, "", "lastvisited");
        }, onError);
    }

    // The guest account becomes a registered one with this name, password and email; then it logs in with them.
    public static void LoginWithCredentials(string username, string password, string email, bool subscribe, Action<string> onError, Action onSuccess)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("password", password);
        form.AddField("email", email);
        form.AddField("subscribe", subscribe ? 1 : 0);
        AppBootstrap.Request<GenericResponse>("account/upgrade/", form, response =>
        {
            if (response.Code != 1)
                onError(response.Message);
            else
                LoginLastVisited(onSuccess, onError, username, password, "lastvisited");
        }, onError);
    }

    // The guest has registered and no one else takes it from here: the user is told.
    public static void ShowSignUpComplete()
    {
        HintManager.SendNotice("Registered", "Welcome, " + UserName + "! Your account is registered.", Constants.NoticeType.Info);
    }
}
