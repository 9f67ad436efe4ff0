/*
 * Holds a mail message being composed together with its scroll position.
 */
using UnityEngine;

namespace App
{
	internal class MailComposeHolder
	{
		public class MailComposeData
		{
			public MailMessage Message;
			public Vector2 ScrollPosition;
		}
	}
}
