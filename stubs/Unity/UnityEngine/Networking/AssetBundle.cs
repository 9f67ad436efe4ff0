// Part of the Unity engine stand-in: an asset bundle holds its downloaded bytes; Unity's bundle format is not read, so it holds no assets.
using System;
using System.IO;

namespace UnityEngine {
	public class AssetBundle : Object {
		internal byte[] bytes;

		internal static AssetBundle FromBytes(byte[] data, string source) {
			return new AssetBundle { bytes = data, name = source == null ? "" : Path.GetFileNameWithoutExtension(source.Split('?')[0]) };
		}
		public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0u); }
		/// <summary>
		/// The crc argument is ignored, so no check is made, unlike Unity, which fails the load
		/// when the CRC does not match.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return binary == null ? null : FromBytes(binary, null); }
		/// <summary>
		/// The request is already done when it is returned, unlike Unity, where it completes on a
		/// later frame.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(LoadFromMemory(binary)); }
		public static AssetBundle LoadFromFile(string path) {
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return FromBytes(File.ReadAllBytes(path), path);
		}
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }

		public bool isStreamedSceneAssetBundle { get { return false; } }
		public bool Contains(string name) { return false; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public string[] GetAllScenePaths() { return new string[0]; }
		public Object LoadAsset(string name) { return null; }
		public Object LoadAsset(string name, Type type) { return null; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(null); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(null); }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
		public void Unload(bool unloadAllLoadedObjects) { bytes = null; DestroyImmediate(this); }
	}

	public class AssetBundleCreateRequest : AsyncOperation {
		public AssetBundle assetBundle { get; private set; }
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; StandInComplete(); }
	}

	public class AssetBundleRequest : AsyncOperation {
		public Object asset { get; private set; }
		public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } }
		internal AssetBundleRequest(Object asset) { this.asset = asset; StandInComplete(); }
	}
}
