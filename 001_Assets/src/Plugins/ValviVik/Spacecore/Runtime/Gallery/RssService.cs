/*
 * Downloads an RSS feed in a coroutine and hands the callback an Rss parsed from its XML.
 * Coroutines run on one hidden host object, made on the first fetch.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Networking;

namespace App
{
	public static class RssService
	{
		private class Host : MonoBehaviour { }

		private static Host _host;

		public static void FetchFeed(string url, Action<Rss> callback)
		{
			if (_host == null)
			{
				var go = new GameObject("RssService");
				// Kept across scene loads, so a scene change does not stop fetches in flight.
				UnityEngine.Object.DontDestroyOnLoad(go);
				_host = go.AddComponent<Host>();
			}
			_host.StartCoroutine(Fetch(url, callback));
		}

		private static IEnumerator Fetch(string url, Action<Rss> callback)
		{
			using (var request = UnityWebRequest.Get(url))
			{
				yield return request.SendWebRequest();
				// A failed request still reaches the callback, with this empty feed.
				Rss feed = new Rss();
				if (request.result != UnityWebRequest.Result.Success)
					Debug.LogWarning("RSS feed " + url + ": " + request.error);
				else
					using (var reader = new StringReader(request.downloadHandler.text))
						feed = (Rss)new XmlSerializer(typeof(Rss)).Deserialize(reader);
				callback(feed);
			}
		}
	}
}
