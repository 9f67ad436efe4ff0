// Part of the Unity engine stand-in (editor side).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityEditor.Rendering
{
	public struct TierSettings
	{
		public RenderingPath renderingPath;
	}

	public sealed class EditorGraphicsSettings
	{
		static readonly Dictionary<(BuildTargetGroup, GraphicsTier), TierSettings> tiers = new Dictionary<(BuildTargetGroup, GraphicsTier), TierSettings>();

		public static TierSettings GetTierSettings(BuildTargetGroup target, GraphicsTier tier)
		{
			// An unset target and tier pair gives a zeroed struct here, with renderingPath
			// VertexLit. Unity returns the project's configured tier settings instead.
			return tiers.TryGetValue((target, tier), out var s) ? s : default(TierSettings);
		}

		public static void SetTierSettings(BuildTargetGroup target, GraphicsTier tier, TierSettings settings) { tiers[(target, tier)] = settings; }
	}
}
