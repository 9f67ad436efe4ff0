using System;
using UnityEngine;

namespace App
{
	internal static partial class AvatarSnapshotHelper
	{
		// Uploads the picture as the user's profile image; the server answers the image's new address.
		internal static void SaveSnapshotProfileImage(Texture2D picture)
		{
			WWWForm form = new WWWForm();
			form.AddField("image", Convert.ToBase64String(picture.EncodeToPNG()));
			AppBootstrap.Request<GenericResponse>("user/profile/image/", form, delegate(GenericResponse response)
			{
				if (response.Code == 1)
					Session.UserProfileImageURL = response.Message;
				else
					HintManager.HandleNotification("Uploading Profile", response.Message, Constants.NoticeType.Error);
			}, error => HintManager.HandleNotification("Uploading Profile", error, Constants.NoticeType.Error));
		}
	}
}
