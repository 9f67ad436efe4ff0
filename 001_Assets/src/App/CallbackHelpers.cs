/*
 * Groups a labelled confirm action and a labelled cancel action into one private record.
 */
using System;
using UnityEngine;

namespace App
{
	internal static partial class CallbackHelpers
	{
		private class ActionPair
		{
			public string OkLabel;

			public Action OkAction;

			public string CancelLabel;

			public Action CancelAction;
		}
	}
}
