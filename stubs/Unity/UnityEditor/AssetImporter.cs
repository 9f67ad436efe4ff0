// Part of the Unity engine stand-in (editor side).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	// One importer per asset path (kept, so that its settings are held), chosen by the file's extension.
	public class AssetImporter : Object
	{
		static readonly Dictionary<string, AssetImporter> importers = new Dictionary<string, AssetImporter>(StringComparer.OrdinalIgnoreCase);

		public string assetPath { get; private set; }

		/// <summary>
		/// Every extension not listed below, model files included, gets a plain AssetImporter,
		/// where Unity returns a ModelImporter for model formats.
		/// </summary>
		public static AssetImporter GetAtPath(string path)
		{
			path = (path ?? "").Replace('\\', '/');
			if (importers.TryGetValue(path, out var imp)) return imp;
			if (AssetDatabase.LoadMainAssetAtPath(path) == null && !File.Exists(path)) return null;
			switch (Path.GetExtension(path).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".tif": case ".tiff": case ".bmp": case ".gif": case ".exr": case ".hdr": case ".dds":
					imp = new TextureImporter(); break;
				case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": case ".flac":
					imp = new AudioImporter(); break;
				default:
					imp = new AssetImporter(); break;
			}
			imp.assetPath = path;
			return importers[path] = imp;
		}

		internal static void Forget(string path) { importers.Remove(path); }
	}

	public sealed class TextureImporterPlatformSettings
	{
		public string name = "DefaultTexturePlatform";
		public bool overridden;
		public int maxTextureSize = 2048;
		public TextureImporterFormat format = TextureImporterFormat.Automatic;
		public TextureImporterCompression textureCompression = TextureImporterCompression.Compressed;
		public int compressionQuality = 50;
		public bool crunchedCompression;

		internal TextureImporterPlatformSettings Clone() { return (TextureImporterPlatformSettings)MemberwiseClone(); }
	}

	public sealed class TextureImporter : AssetImporter
	{
		readonly Dictionary<string, TextureImporterPlatformSettings> platforms = new Dictionary<string, TextureImporterPlatformSettings>();

		public TextureImporterType textureType { get; set; } = TextureImporterType.Default;
		public TextureImporterFormat textureFormat
		{
			get { return GetDefaultPlatformTextureSettings().format; }
			set { var s = GetDefaultPlatformTextureSettings(); s.format = value; SetPlatformTextureSettings(s); }
		}

		public TextureImporterPlatformSettings GetDefaultPlatformTextureSettings() { return GetPlatformTextureSettings("DefaultTexturePlatform"); }

		public TextureImporterPlatformSettings GetPlatformTextureSettings(string platform)
		{
			if (platforms.TryGetValue(platform, out var s)) return s.Clone();
			var d = platform == "DefaultTexturePlatform" ? new TextureImporterPlatformSettings() : GetDefaultPlatformTextureSettings();
			d.name = platform;
			d.overridden = false;
			return d;
		}

		public void SetPlatformTextureSettings(TextureImporterPlatformSettings platformSettings)
		{
			platforms[platformSettings.name] = platformSettings.Clone();
		}

		// The size of the source image (reached by reflection, as Unity keeps it internal).
		void GetWidthAndHeight(ref int width, ref int height)
		{
			var tex = AssetDatabase.LoadAssetAtPath<Texture2D>(assetPath);
			if (tex != null) { width = tex.width; height = tex.height; }
		}
	}

	public struct AudioImporterSampleSettings
	{
		public AudioClipLoadType loadType;
		public AudioCompressionFormat compressionFormat;
		public float quality;
	}

	public sealed class AudioImporter : AssetImporter
	{
		readonly Dictionary<string, AudioImporterSampleSettings> overrides = new Dictionary<string, AudioImporterSampleSettings>();

		public bool forceToMono { get; set; }

		public AudioImporterSampleSettings GetOverrideSampleSettings(string platform)
		{
			return overrides.TryGetValue(platform, out var s) ? s : new AudioImporterSampleSettings { compressionFormat = AudioCompressionFormat.Vorbis, quality = 1f };
		}

		/// <summary>
		/// Any platform string is stored and true is returned; Unity returns false for a platform
		/// name it does not know.
		/// </summary>
		public bool SetOverrideSampleSettings(string platform, AudioImporterSampleSettings settings)
		{
			overrides[platform] = settings;
			return true;
		}
	}
}
