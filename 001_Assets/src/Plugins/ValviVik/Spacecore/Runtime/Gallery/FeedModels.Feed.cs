using System;

namespace App
{
	public static partial class FeedModels
	{
		// The photo gallery's feed from the server.
		internal static void RequestGalleryFeed(Action<RootObject> onLoaded, Action<string> onError)
		{
			AppBootstrap.Request<RootObject>("gallery/feed/", null, onLoaded, onError);
		}
	}
}
