/*
 * Holds a fixed, ordered set of short player hint strings in a static read-only array on a partial
 * static class.
 */
using UnityEngine;

namespace App
{
	internal static partial class HelpTips
	{
		/// <summary>
		/// Nine entries, indexed 0 to 8; readonly fixes only the array reference, so individual
		/// elements can still be reassigned.
		/// </summary>
		private static readonly string[] tips = new string[]
		{
			"You can go full screen - press F2 to toggle full screen mode.",
			"You can play over 50 different activities - use the 'Explore' button to find them all!.",
			"There's over 100 different achievements now - check the 'Goals' button to explore them.",
			"Vehicles can be found throughout Sol - check them all out!",
			"There's tons of clothing to be found in Lilia - click 'Explore' to travel there",
			"You can press F9 to hide the user interface (and show it again)",
			"Pressing 'F' will turn on flying - use E/C to fly up and down. Press F to turn it off again.",
			"You can press 'Space' to make your avatar jump.",
			"You can make and decorate your own room - just click the 'Space' button"
		};
	}
}
