/*
 * Serializable classes matching a photo feed response: a root with feed metadata and an item
 * array, each item with a media URL. An item can load its image as a texture. FeedCallbacks pairs
 * a success delegate with an error delegate.
 */
using System;
using UnityEngine;

namespace App
{
	public static partial class FeedModels
	{
		[Serializable]
		public class Media
		{
			public string m;
		}

		[Serializable]
		public class Item
		{
			public string title;

			public string link;

			public FeedModels.Media media;

			public string date_taken;

			public string description;

			public string published;

			public string author;

			public string author_id;

			public string tags;

			/// <summary>
			/// Switches a URL ending in "_m.jpg" to "_b.jpg" before loading, so "abc_m.jpg" becomes
			/// "abc_b.jpg". Each read loads the texture again, and a null media throws.
			/// </summary>
			public Texture2D AsTexture
			{
				get
				{
					string url = media.m;
					if (url.EndsWith("_m.jpg"))
					{
						url = url.Replace("_m.jpg", "_b.jpg");
					}
					return AssetLoader.LoadTexture(url, TextureFormat.RGBA32, false, false);
				}
			}
		}

		[Serializable]
		public class RootObject
		{
			public string title;

			public string link;

			public string description;

			public string modified;

			public string generator;

			public FeedModels.Item[] items;
		}

		private sealed class FeedCallbacks
		{
			public Action<FeedModels.RootObject> OnLoaded;

			public Action<string> OnError;
		}
	}
}
