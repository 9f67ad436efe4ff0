using System;
using UnityEngine;

namespace App
{
	internal static partial class AssetLoader
	{
		// A resource shipped with the client, typed.
		internal static T LoadResourceAsset<T>(string path) where T : UnityEngine.Object
		{
			return Load<T>(path);
		}

		// A prefab shipped with the client.
		internal static GameObject Load(string path)
		{
			return Load<GameObject>(path);
		}

		// An asset downloaded from its bundle url; onError gets the reason when it can't be had.
		internal static Coroutine Load<T>(string url, Action<T> onLoaded, int retries, Action<string> onError) where T : UnityEngine.Object
		{
			// Yield the returned Coroutine to wait until the download routine has ended.
			return StartRoutine(AssetRoutine(url, onLoaded, false, retries, onError));
		}
	}
}
