/*
 * Plain record describing one activity reward entry, with icon placement and size, title, rewards,
 * points, rank and a claim callback.
 */
using UnityEngine;

namespace App
{
	internal partial class ActivityRewardHolder
	{
		public class ActivityRewardData
		{
			public Texture2D Icon;
			public string Title;
			public ActivityReward[] Rewards;
			public int Points;
			public System.Action OnClaimed;
			public ActivityRank Rank;
			public Vector2 IconOffset = Vector2.zero;
			public Vector2 IconSize = Vector2.zero;
		}
	}
}
