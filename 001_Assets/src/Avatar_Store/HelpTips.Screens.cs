using UnityEngine;

namespace App
{
	internal static partial class HelpTips
	{
		// The wardrobe was opened: its tip, the first time only.
		public static void ResetWardrobe()
		{
			ShowOnce("space.tips.wardrobe", "Wardrobe", tips[4]);
		}

		// The map was opened: its tip, the first time only.
		public static void OpenMapUi()
		{
			ShowOnce("space.tips.map", "Map", tips[1]);
		}

		private static void ShowOnce(string key, string title, string text)
		{
			if (PlayerPrefs.GetInt(key, 0) != 0)
			{
				return;
			}
			PlayerPrefs.SetInt(key, 1);
			HintManager.SendNotice(title, text, Constants.NoticeType.Info);
		}
	}
}
