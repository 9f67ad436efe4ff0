using System.Collections.Generic;
using UnityEngine;

namespace App
{
	internal class HintManager
	{
		private static CameraArrowBaseInternal _arrow;

		private static NavigationPathHintBaseInternal _pathHint;

		private static readonly List<HintManager.HintEntry> _hints = new List<HintManager.HintEntry>();

		private struct HintEntry
		{
			public string Title;

			public string Text;

			public Texture2D Icon;

			public float ExpiresAt;

			public float Duration;
		}
	}
}
