using System;
using UnityEngine;

namespace App
{
	internal static partial class AppBootstrap
	{
		/// <summary>
		/// Saves the user's queue of a jukebox category: the track IDs, comma-separated, in order.
		/// </summary>
		internal static void SavePlaylist(int playlistId, string trackIds, string category, Action<GenericResponse> onSaved)
		{
			WWWForm form = new WWWForm();
			form.AddField("id", playlistId);
			form.AddField("tracks", trackIds ?? "");
			form.AddField("category", category ?? "");
			Request<GenericResponse>("jukebox/playlist/save/", form, r =>
			{
				if (r.Error) Debug.LogWarning("Saving the playlist: " + r.Message);
				if (onSaved != null) onSaved(r);
			}, null);
		}
	}
}
