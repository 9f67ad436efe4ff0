using System;
using App;
using UnityEngine;

/// <summary>
/// The logged-in session: who is logged in on which grid, and the login calls that set it.
/// </summary>
public static partial class Session
{
    public static uint AvatarID;
    public static string UserName;
    public static string SessionID;
    public static bool IsGuest;
    public static GridInfo Grid = new GridInfo();
    public static FriendRequests FriendRequests;
    public static bool ProductionServer;

    public static int Silver;
    public static int Jios;
    public static int Credits;
    public static bool Premium;
    public static int SocialGold;
    public static int SocialSilver;
    public static int SocialFlower;

    /// <summary>
    /// Logs in with a user name and password; landing is "lastvisited", "home", "landingregion" or a region ID.
    /// On success the session holds the user and the grid; on failure onError gets the server's reason.
    /// </summary>
    public static void LoginLastVisited(Action onSuccess, Action<string> onError, string username, string password, string landing)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", username ?? "");
        form.AddField("password", password ?? "");
        form.AddField("landing", landing);

        AppBootstrap.Request<LoginResponse>("login/", form, response =>
        {
            if (!string.IsNullOrEmpty(response.Error))
            {
                onError(response.Error);
                return;
            }

            AvatarID = response.PlayerID;
            UserName = response.UserName;
            SessionID = response.SessionID;
            IsGuest = response.IsGuest != 0;
            Silver = response.Mios;
            Jios = response.Jios;
            Credits = response.Credits;
            Premium = response.IsPremium > 0;
            SocialGold = response.SocialGold;
            SocialSilver = response.SocialSilver;
            SocialFlower = response.SocialFlower;
            HotBarItems = response.HotBar;
            ApplyLogin(response);
            FriendRequests = new FriendRequests();
            Debug.Log("Logged in as " + UserName + " (" + AvatarID + ")");

            AppBootstrap.Request<GridInfo>("grid/", null, grid =>
            {
                Grid = grid;
                onSuccess();
            }, onError);
        }, onError);
    }
}
