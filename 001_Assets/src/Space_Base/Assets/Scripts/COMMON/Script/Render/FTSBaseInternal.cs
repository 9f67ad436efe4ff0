/*
 * Declares the shared static state of a texture cache: an enable flag, a current entry, a queue of
 * pending entries and a list of paths, plus a three-step load-state enum.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App
{
	internal static partial class TextureCache
	{
		private static TextureCache.TextureEntry _current;

		private const float Interval = 12f;

		public static bool Enabled = true;

		private static readonly List<string> _knownPaths = new List<string>();

		private static readonly Queue<TextureCache.TextureEntry> _pending = new Queue<TextureCache.TextureEntry>();

		/// <summary>
		/// Holds one texture together with its name, source path and left/top placement values.
		/// </summary>
		internal class TextureEntry
		{
			public float Left;

			public float Top;

			public Texture2D Texture;

			public string Name;

			public string Path;
		}

		public enum LoadState
		{
			Idle,
			Loading,
			Ready
		}
	}
}
