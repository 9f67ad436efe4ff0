/*
 * Part of the static ClothingCoverage class, declaring static saved-state fields and the
 * HasMinimumCoverage check on the player avatar's worn clothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace App
{
	internal static partial class ClothingCoverage
	{
		private static bool _active;

		private static int _savedLayer;

		private static bool _savedFlag;

		private static bool _restorePending;

		private static string _coverageMessage;

		private static Light[] _savedLights;

		private static Color _savedAmbientColor;

		private static float _savedAmbientIntensity;

		private static bool _savedFog;

		private static GameObject _holder;

		private static AmbientMode _savedAmbientMode;

		/// <summary>
		/// Gathers the slot array of each item attached to the player avatar and wraps each in a
		/// ClothingSlot. MinimumCoverage then checks them against the avatar's skeleton. Every read
		/// overwrites _coverageMessage.
		/// </summary>
		private static bool HasMinimumCoverage
		{
			get
			{
				List<ValidClothingSlots[]> slots = new List<ValidClothingSlots[]>();
				foreach (KeyValuePair<PlayerClothesItem, GameObject> pair in WorldManager.GetPlayerAvatar().Appearance.AttachedItems)
				{
					slots.Add(pair.Key.Slots);
				}
				return ClothingSlot.MinimumCoverage(WorldManager.GetPlayerAvatar().Skeleton, slots.Select(s => new ClothingSlot(s)).ToArray(), out _coverageMessage);
			}
		}
	}
}
