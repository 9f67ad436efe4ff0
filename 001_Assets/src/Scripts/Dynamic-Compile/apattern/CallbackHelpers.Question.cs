using System;

namespace App
{
	internal static partial class CallbackHelpers
	{
		// Asks the user a yes/no question in the confirm window; ok runs on OK, cancel (labelled cancelLabel) otherwise.
		internal static void MessageBoxQuestion(string message, string title, Action ok, string cancelLabel, Action cancel)
		{
			ConfirmWinBaseInternal.Instance.Show(ok, cancel, title, message, "", cancelLabel);
		}
	}
}
