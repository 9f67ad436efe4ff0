using System;
using UnityEngine;

namespace App
{
	internal static partial class AppBootstrap
	{
		internal static void SendMail(uint toUserId, string content, MailType type, Action<GenericResponse> callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("to", toUserId.ToString());
			form.AddField("content", content);
			form.AddField("type", type.ToString());
			Request<GenericResponse>("mail/send/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
		}

		/// <summary>
		/// Sends an item of the user's inventory by mail; the receiver pays the price (Mios or Credits) to take it.
		/// </summary>
		internal static void SendMailWithItem(uint toUserId, int playerItemId, int mios, int credits, string content, Action<GenericResponse> callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("to", toUserId.ToString());
			form.AddField("item", playerItemId);
			form.AddField("mios", mios);
			form.AddField("credits", credits);
			form.AddField("content", content);
			Request<GenericResponse>("mail/send/item/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
		}
	}
}
