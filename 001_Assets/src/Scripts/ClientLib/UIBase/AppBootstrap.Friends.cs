using UnityEngine;

namespace App
{
	internal static partial class AppBootstrap
	{
		/// <summary>
		/// Accepts a friend request: the sender becomes a friend and the request leaves the session's list.
		/// </summary>
		internal static void AcceptFriendRequest(uint friendId, int requestId)
		{
			AnswerFriendRequest("friends/accept/", requestId, () =>
			{
				if (!FriendIdRegistry.FriendIds.Contains(friendId))
					FriendIdRegistry.FriendIds.Add(friendId);
				IsLoading = IsInitialised = true;   // what the friend quest steps wait for
			});
		}

		/// <summary>
		/// The friend requests sent to the user and not yet answered.
		/// </summary>
		internal static void GetFriendRequests(System.Action<FriendRequests> onRequests)
		{
			Request<FriendRequests>("friends/requests/", null, onRequests, error => Debug.LogWarning("Unable to load the friend requests: " + error));
		}

		internal static void DeclineFriendRequest(int requestId)
		{
			AnswerFriendRequest("friends/decline/", requestId, null);
		}

		private static void AnswerFriendRequest(string call, int requestId, System.Action onDone)
		{
			WWWForm form = new WWWForm();
			form.AddField("request", requestId);
			Request<GenericResponse>(call, form, response =>
			{
				if (response.Error)
				{
					Debug.LogWarning("Friend request " + requestId + ": " + response.Message);
					return;
				}
				if (Session.FriendRequests != null)
					Session.FriendRequests.RemoveAll(r => r.RequestID == requestId);
				if (onDone != null)
					onDone();
			}, null);
		}
	}
}
