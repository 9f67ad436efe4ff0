// Part of the Unity engine stand-in. Layer names: Unity's built-in ones, then the project's own (its TagManager is not
// part of the sources; the names the code asks for get the user layers from 8 on). StandInLayers may be changed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;
		public int value { get => m_Mask; set => m_Mask = value; }

		public static readonly string[] StandInLayers = new string[32];
		static LayerMask()
		{
			var names = new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
				"SpecialFX", "ImportantInScene", "NotImportant", "VeryImportantInScene", "NotImportantLandmark", "Vehicles" };
			Array.Copy(names, StandInLayers, names.Length);
		}

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? StandInLayers[layer] ?? "" : "";
		public static int NameToLayer(string layerName) => Array.IndexOf(StandInLayers, layerName);
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
