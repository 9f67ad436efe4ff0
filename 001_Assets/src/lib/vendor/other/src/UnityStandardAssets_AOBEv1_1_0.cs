/*
 * Two internal holder types: an empty one, and one holding a SpacePostProcessingProfile field.
 */
using UnityEngine;

namespace App
{
	internal class PlaceholderState
	{
	}

	internal class PostProcessingHolder
	{
		public SpacePostProcessingProfile PostProcessing;
	}
}
