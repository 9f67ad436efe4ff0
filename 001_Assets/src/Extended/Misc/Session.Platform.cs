using System;

public static partial class Session
{
	// Logs in the user linked to an outside platform's account ("platform:id", the platform's token as password);
	// an account linked to no user gets onError, and the caller offers to sign up.
	public static void LoginWithPlatform(Action onSuccess, Action<string> onError, Platform platform, string platformUserId, string token)
	{
		LoginLastVisited(onSuccess, onError, platform.ToString().ToLowerInvariant() + ":" + platformUserId, token, "lastvisited");
	}
}
