/*
 * Holds static state for the Kongregate integration: whether it is active, which listing and app
 * ID apply, and the signed-in user's details, on a component that persists across scene loads.
 * InUse is true only when PlatformChecks.IsFeatureLocked returns true and the base URL contains
 * "kongregate". The service calls for initialising, callbacks, statistics, purchases and item
 * lists share one guard that calls Application.Quit outside the editor and does nothing inside it.
 * User details are plain static properties with public setters, so IsGuest reflects whatever was
 * last assigned.
 */
using System;
using UnityEngine;

/// <summary>
/// Module for interfacing with Kongregate services
/// </summary>
[AddComponentMenu("")]
public class KongregateBaseInternal : MonoBehaviour {

	private static KongregateBaseInternal _instance;
	
	private static bool _loadRegistered;
	
	private static bool _loginRegistered;
	
	/// <summary>
	/// Determines whether the Kongregate service is being used.
	/// </summary>
	/// <value><c>true</c> if we are running on Kongregate; otherwise, <c>false</c>.</value>
	public static bool InUse
	{
        get {
            if (App.PlatformChecks.IsFeatureLocked())
            {
                return App.AppBootstrap.GetBaseUrl().Contains("kongregate");
            }

            return false;
        }
	}

    public static bool IsPrimaryListing
    {
        get
        {
            // PlatformChecks.ShouldBootstrap returns this value whenever InUse is true, so this
            // URL marker decides bootstrapping on Kongregate.
            if (UnityEngine.Application.absoluteURL.Contains("BFA6"))
            {
                return false;
            }

            return true;
        }
    }

    public static string PlatformAppID
    {
        get
        {
            // The non-production check runs first, so the development ID wins whatever the URL;
            // after that the two URL markers are tested in order and the first match wins.
            if (!Session.ProductionServer)
            {
                return "KONGREGATE_DEV_APP_ID";
            }
            if (UnityEngine.Application.absoluteURL.Contains("BFA6"))
            {
                return "KONGREGATE_SECONDARY_APP_ID";
            }
            if (UnityEngine.Application.absoluteURL.Contains("jalsarex"))
            {
                return "KONGREGATE_PARTNER_APP_ID";
            }

            return "KONGREGATE_APP_ID";
        }
    }

	public static bool LoggedIn{ get; set; }
	
	public static string UserID{ get; set; }
	
	public static string UserName{ get; set; }
	
	public static string Token{ get; set; }

    public static bool PurchaseInProgress
    {
        // The setter is private, so only this class can change the purchase state.
        get;
        private set;
    }
	
    public void Awake()
    {
        // Keeps this object, and the callbacks it receives, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
	
	public static void Initialise ()
	{

        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
	}

#pragma warning disable 169
#pragma warning disable 414
	public void OnKongregateAPILoaded (String userInfo)
	{
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
	}
#pragma warning restore 169
#pragma warning restore 414
	
#pragma warning disable 169
#pragma warning disable 414
	public void OnKongregateUserSignedIn(String userInfoString)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
#pragma warning restore 169
#pragma warning restore 414

	public static void SubmitStatistic(String name, int value)
	{
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
	}
	
	public static void RegisterLoadCallback ()
	{
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
	}
	
	public static void RegisterLoginCallback ()
	{
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
	}
	
	public static void LoginPopup ()
	{
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
	}
	
	/// <summary>
	/// Determines whether the current user is a guest user.
	/// </summary>
	/// <returns><c>true</c> if this instance is guest; otherwise, <c>false</c>.</returns>
	public static bool IsGuest ()
	{
		// Example: LoggedIn true with UserID "12345" gives false and with "0" gives true; not
		// logged in, or a null or empty UserID, falls through to true.
		if(LoggedIn && !string.IsNullOrEmpty(UserID))
		{
			return UserID == "0";
		}
		
		return true;
	}
	
	public static void Purchase(string items)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
	
#pragma warning disable 169
#pragma warning disable 414
	/// <summary>
	/// The handler name starts lowercase, unlike its siblings, so any caller that invokes it by
	/// name must use this exact spelling.
	/// </summary>
	public void onKongregatePurchaseResult(String resultString)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
    }
#pragma warning restore 169
#pragma warning restore 414
	
	public static void RequestUserItemList ()
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
}
