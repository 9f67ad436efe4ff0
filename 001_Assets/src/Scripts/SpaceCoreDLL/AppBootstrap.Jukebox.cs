using System;
using UnityEngine;

namespace App
{
	internal static partial class AppBootstrap
	{
		/// <summary>
		/// The user's queued music of a jukebox category.
		/// </summary>
		internal static void GetPlaylist(string category, Action<PlayerPlaylist> onPlaylist)
		{
			WWWForm form = new WWWForm();
			form.AddField("category", category ?? "");
			Request<PlayerPlaylist>("jukebox/playlist/", form, onPlaylist, null);
		}

		/// <summary>
		/// Records the user's vote on a played track (one vote per user and track; a new vote replaces the old).
		/// </summary>
		internal static void RecordJukeboxVote(int historyId, int voteType, Action<GenericResponse> onDone)
		{
			WWWForm form = new WWWForm();
			form.AddField("history", historyId);
			form.AddField("vote", voteType);
			Request<GenericResponse>("jukebox/vote/", form, response =>
			{
				if (onDone != null)
					onDone(response);
			}, null);
		}

		/// <summary>
		/// A track's path as a full URL on the asset server.
		/// </summary>
		internal static string FixJukeboxLink(string url)
		{
			return GetAssetUrl(url);
		}
	}
}
